namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
	using System;
	using System.Collections.Generic;

	/// <summary>
	/// Предоставляет стандартную реализацию интерфейса <see cref="IEntityMappingConfigurator"/> для наследования.
	/// </summary>
	public abstract class DefaultEntityMappingConfiguratorForSuccessor : IEntityMappingConfigurator
	{
		#region IEntityMappingConfigurator Members

		/// <summary>
		/// Возвращает имя таблицы, для которого предназначена данная сущность.
		/// </summary>
		/// <param name="type">Тип сущности.</param>
		/// <returns>Имя таблицы, для которого предназначена данная сущность.</returns>
		public virtual string GetEntityTableName(Type type)
		{
			// Returning null means no table name is supplied. Callers must handle null from every
			// member of this base class.
			return null;
		}

		/// <summary>
		/// Предоставляет алиас для свойства сущности, определенного его именем.
		/// </summary>
		/// <param name="type">Тип сущности.</param>
		/// <param name="column">Имя свойства.</param>
		public virtual string GetEntityColumnAlias(Type type, string column)
		{
			// Null means no alias is configured for the column.
			return null;
		}

		/// <summary>
		/// Возвращает имена свойств игнорируемых при маппинге для конкретного типа.
		/// </summary>
		/// <param name="type">Тип сущности.</param>
		/// <returns>Имена свойств игнорируемых при маппинге для конкретного типа.</returns>
		public virtual IEnumerable<string> GetIgnoredColumns(Type type)
		{
			// Null is returned instead of an empty sequence, so callers enumerating the result
			// must check for it.
			return null;
		}

		/// <summary>
		/// Предоставляет алиас для свойства сущности, определенного его именем.
		/// </summary>
		/// <param name="type">Тип сущности.</param>
		/// <param name="property">Имя свойства.</param>
		public virtual string GetRelatedPropertyColumnName(Type type, string property)
		{
			// Null means no column name is configured for the related property.
			return null;
		}

		#endregion
	}
}
