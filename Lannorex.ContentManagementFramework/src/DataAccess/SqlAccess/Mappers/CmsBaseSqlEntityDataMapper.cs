using System;
using System.Collections.Generic;
using System.Linq;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.DomainFramework.Domain;
namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
    /// <summary>
    /// Базовый класс маппера данных к БД для объектов данных.
    /// Свойство EntityMetaInformation никогда не сохраняется; дополнительно можно задать свойства, игнорируемые при записи и при чтении.
    /// Этот класс следует использоать, если есть необходимость ограничения количества передаваемых полей.
    /// </summary>
    public class CmsBaseSqlEntityDataMapper<TEntity, TKey> : BaseSqlEntityDataMapper<TEntity, TKey>
        where TEntity : class, IEntityObject<TKey>, new()
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        /// <summary>
        /// Конструктор
        /// </summary>
        public CmsBaseSqlEntityDataMapper()
        {
        }

        /// <summary>
        /// Properties in this list are skipped when writing, and nothing is skipped when reading.
        /// </summary>
        public CmsBaseSqlEntityDataMapper(IList<string> ignoreToProperties)
            : this(ignoreToProperties, null)
        {
        }

        /// <summary>
        /// The base constructor gets the caller's lists unchanged, and this body then registers the
        /// ignores on SqlMap again, with EntityMetaInformation added.
        /// </summary>
        public CmsBaseSqlEntityDataMapper(IList<string> ignoreToProperties, IList<string> ignoreFromProperties)
            : base(ignoreToProperties, ignoreFromProperties)
        {
            // With a null list only EntityMetaInformation is ignored when writing.
            if (ignoreToProperties == null)
            {
                ignoreToProperties = new List<string>();
            }
            else
            {
                // The list is copied so that adding EntityMetaInformation does not change the
                // caller's list, which may be shared or read-only.
                ignoreToProperties = ignoreToProperties.ToList();    // Чтобы не изменять исходный список, а копировать в новый
            }
            // EntityMetaInformation - не колонка таблицы, это погруженый объект, но будем игнорировать его, т.к. он не должен сохраняться.
            ignoreToProperties.Add("EntityMetaInformation");
            // Each name is registered once per constructor call, and any name left in the list is
            // never written.
            foreach (var item in ignoreToProperties)
            {
                SqlMap.WithIgnoreTo(item);
            }
            // The read-ignore list may be null, in which case every property is read.
            if (ignoreFromProperties != null)
            {
                foreach (var item in ignoreFromProperties)
                {
                    SqlMap.WithIgnoreFrom(item);
                }
            }
        }
    }
}
