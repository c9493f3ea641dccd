using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Преобразователь между сущностями и параметрами/результатами хранимых процедур.
    /// </summary>
    public interface ISqlEntityDataMapper<TEntity, TKey>
        where TEntity : class, IEntityObject<TKey>
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        /// <summary>
        /// Параметры процедуры <paramref name="sp"/> из объекта <paramref name="parameter"/>.
        /// </summary>
        IList<SqlParameter> MapTo(string sp, object parameter, bool isForCreate);

        /// <summary>
        /// Сущность из текущей строки результата процедуры.
        /// </summary>
        TEntity MapFrom(string sp, SqlDataReader reader);

        /// <summary>
        /// Дополняет <paramref name="stepEntity"/> текущей строкой результата номер <paramref name="index"/>
        /// процедуры, возвращающей несколько результатов.
        /// </summary>
        TEntity MapFromMulti(string sp, SqlDataReader reader, TEntity stepEntity, int index);

        /// <summary>
        /// Переносит в сущность выходные значения процедуры (имя параметра без @ - значение).
        /// </summary>
        void MapFrom(string sp, TEntity entity, Dictionary<string, object> values);
    }
}
