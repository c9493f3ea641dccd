using System;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Параметр SQL-запроса и функция, читающая его значение из объекта (сущности или выражения).
    /// </summary>
    public class SqlParameterInfo
    {
        public string Name { get; set; }

        public Func<object, object> GetterDelegate { get; set; }
    }
}
