/*
 * Maps entities and command objects to SQL parameters, and data reader rows back to entities, by
 * property name. MapTo turns readable simple-typed properties into @Name parameters. MapFrom
 * matches each result column to a writable property through FindProperty, and SetValue converts
 * the raw value to the property type. Ignore lists from the constructor live in SqlMap, and each
 * applies in one direction: IgnoreTo for parameters, IgnoreFrom for reader columns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
    /// <summary>
    /// Преобразователь по именам: свойства объекта становятся параметрами @Имя, колонки
    /// результата - свойствами с тем же именем. Колонка ключа таблицы (например, PageId для
    /// таблицы Page) читается в Id. При создании параметр @Id - возвращаемое значение процедуры.
    /// </summary>
    public class BaseSqlEntityDataMapper<TEntity, TKey> : ISqlEntityDataMapper<TEntity, TKey>
        where TEntity : class, IEntityObject<TKey>, new()
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {
        /// <summary>
        /// Names of the IEntityObject properties, read once per closed type; these are never sent
        /// as parameters.
        /// </summary>
        private static readonly string[] _entityServiceProperties = typeof(IEntityObject).GetProperties().Select(p => p.Name).ToArray();

        /// <summary>
        /// Filled on the first fallback lookup with the entity table name plus "Id", then reused.
        /// </summary>
        private string _keyColumnName;

        public BaseSqlEntityDataMapper()
            : this(null, null)
        {
        }

        public BaseSqlEntityDataMapper(IList<string> ignoreToProperties)
            : this(ignoreToProperties, null)
        {
        }

        public BaseSqlEntityDataMapper(IList<string> ignoreToProperties, IList<string> ignoreFromProperties)
        {
            SqlMap = new SqlMap<TEntity>();
            // A null list counts as empty.
            foreach (var item in ignoreToProperties ?? new string[0])
            {
                SqlMap.WithIgnoreTo(item);
            }
            foreach (var item in ignoreFromProperties ?? new string[0])
            {
                SqlMap.WithIgnoreFrom(item);
            }
        }

        /// <summary>
        /// Игнорируемые при отображении свойства.
        /// </summary>
        public SqlMap<TEntity> SqlMap { get; private set; }

        public virtual IList<SqlParameter> MapTo(string sp, object parameter, bool isForCreate)
        {
            var result = new List<SqlParameter>();
            if (parameter == null)
            {
                return result;
            }

            // Игнорируемые свойства - свойства сущности; у параметров команд передаются все свойства.
            var ignored = parameter is TEntity ? SqlMap.IgnoreToProperties ?? new List<string>() : new List<string>();
            // Only simple-typed properties pass, so navigation and collection properties never
            // become parameters.
            var properties = parameter.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Where(p => p.CanRead && p.GetIndexParameters().Length == 0 && IsSimpleType(p.PropertyType)
                    && !ignored.Contains(p.Name) && !_entityServiceProperties.Contains(p.Name));
            foreach (var property in properties)
            {
                // A null property value is sent as DBNull.Value.
                var sqlParameter = new SqlParameter("@" + property.Name, property.GetValue(parameter, null) ?? DBNull.Value);
                if (isForCreate && property.Name == "Id")
                {
                    // On create, @Id is marked as the procedure's return value, so its value comes
                    // back from the procedure instead of being sent.
                    sqlParameter.Direction = ParameterDirection.ReturnValue;
                }
                result.Add(sqlParameter);
            }
            return result;
        }

        public virtual TEntity MapFrom(string sp, SqlDataReader reader)
        {
            var entity = new TEntity();
            var ignored = SqlMap.IgnoreFromProperties ?? new List<string>();
            // Columns with no matching property, or whose property is in IgnoreFrom, are skipped;
            // DBNull becomes null.
            for (var i = 0; i < reader.FieldCount; i++)
            {
                var property = FindProperty(reader.GetName(i));
                if (property != null && !ignored.Contains(property.Name))
                {
                    SetValue(entity, property, reader.IsDBNull(i) ? null : reader.GetValue(i));
                }
            }
            return entity;
        }

        /// <summary>
        /// По умолчанию сущность - первая строка первого результата.
        /// </summary>
        public virtual TEntity MapFromMulti(string sp, SqlDataReader reader, TEntity stepEntity, int index)
        {
            // Index 0 maps the current row. For any later result set, the entity from the earlier
            // step is returned unchanged.
            return index == 0 ? MapFrom(sp, reader) : stepEntity;
        }

        /// <summary>
        /// Dictionary keys are matched like reader column names, including the table-key fallback,
        /// but no ignore list is applied here.
        /// </summary>
        public virtual void MapFrom(string sp, TEntity entity, Dictionary<string, object> values)
        {
            foreach (var value in values)
            {
                var property = FindProperty(value.Key);
                if (property != null)
                {
                    SetValue(entity, property, value.Value);
                }
            }
        }

        private PropertyInfo FindProperty(string name)
        {
            var property = typeof(TEntity).GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(p => p.CanWrite && p.GetIndexParameters().Length == 0 && string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
            // Fallback for key columns: for table Page, the column "PageId" has no property of its
            // own and maps to Id. The length check keeps the name "Id" itself out of this branch,
            // so FindProperty("Id") cannot enter it again.
            if (property == null && name.EndsWith("Id", StringComparison.OrdinalIgnoreCase) && name.Length > 2)
            {
                if (_keyColumnName == null)
                {
                    _keyColumnName = SqlEntityHelper.GetEntityTableName<TEntity>() + "Id";
                }
                if (string.Equals(name, _keyColumnName, StringComparison.OrdinalIgnoreCase))
                {
                    property = FindProperty("Id");
                }
            }
            return property;
        }

        private static void SetValue(TEntity entity, PropertyInfo property, object value)
        {
            var type = Nullable.GetUnderlyingType(property.PropertyType) ?? property.PropertyType;
            if (value != null && value != DBNull.Value && !type.IsInstanceOfType(value))
            {
                // Values already of the property type pass as they are. An int 2 for an enum
                // property becomes the enum value 2, and a string becomes a Guid. Anything else,
                // such as a long for an int property, goes through Convert.ChangeType with the
                // invariant culture.
                value = type.IsEnum
                    ? Enum.ToObject(type, value)
                    : type == typeof(Guid) ? new Guid(value.ToString()) : Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            property.SetValue(entity, value == DBNull.Value ? null : value, null);
        }

        private static bool IsSimpleType(Type type)
        {
            // Nullable wrappers are removed, so int? counts as simple just like int.
            type = Nullable.GetUnderlyingType(type) ?? type;
            return type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal) || type == typeof(DateTime)
                || type == typeof(Guid) || type == typeof(byte[]) || type == typeof(TimeSpan) || type == typeof(DateTimeOffset);
        }
    }
}
