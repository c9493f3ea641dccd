namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
	using System;
	using System.Data.SqlClient;
	using System.Collections.Generic;

	using Lannorex.DomainFramework.Domain;

	/// <summary>
	/// Предоставляет стандартную реализацию интерфейса <see cref="ISqlSchemaBuilder"/> для наследования.
	/// </summary>
	public abstract class DefaultSqlSchemeBuilderForSuccessor : ISqlSchemaBuilder
	{
		#region ISqlSchemaBuilder Members

		/// <summary>
		/// Возвращает коллекцию колонок, которые относяться к указанной сущности.
		/// </summary>
		/// <typeparam name="T">Тип сущности, для которого требуется получить колонки.</typeparam>
		/// <returns>Коллекция колонок, которые относяться к указанной сущности.</returns>
		public virtual IList<SqlColumn> GetColumns<T>(SqlConnection connection)
		{
			// Returns null rather than an empty list. Derived classes that omit an override give
			// callers no columns to iterate.
			return null;
		}

		/// <summary>
		/// Возвращает коллекцию колонок, которые относяться к указанной сущности.
		/// </summary>
		///<param name="type">Тип сущности, для которого требуется получить колонки.</param>
		/// <returns>Коллекция колонок, которые относяться к указанной сущности.</returns>
		public virtual IList<SqlColumn> GetColumns(Type type, SqlConnection connection)
		{
			// Same null default as the generic overload. One overload does not call the other, so
			// each must be overridden separately.
			return null;
		}

		/// <summary>
		/// Возвращает коллекцию параметров, которые относятся к указанной сущности.
		/// </summary>
		/// <param name="connection">Открытое подключение.</param>
		/// <param name="transaction">Транзакция.</param>
		/// <param name="sp">Хранимая процедура.</param>
		/// <returns>Коллекция параметров, которые относятся к указанной сущности.</returns>
		public virtual IList<SqlProcedureParameter> GetStoredProcedureParameters(SqlConnection connection, SqlTransaction transaction, string sp)
		{
			// The connection and transaction are not used by this default implementation.
			return null;
		}

		/// <summary>
		/// Возвращает список всех элементов для обновлении элемнта указанного типа.
		/// <remarks>
		/// Возвращенный результат удоволетворяет следующему развертыванию. Парт с индексом 0 является корнем для всех парных. Парт с индексом 1
		/// является вложенным в парт с индексом 0, парт с пеменным индексом (номер >= 3) развернут внутрь парта, индекс которого равен номеру - 2.
		/// Получается следущий ряд:<br/><code>0->1->2->3->4->5->6->7->8->9</code>
		/// Можно видеть, что все парты входят в парт с индексом 0, 2 и 9 входят в 0, 3 входит в 2, 4->3, 5->4, 6->5, 7->6, 8->7, 9->8.
		/// </remarks>
		/// </summary>
		/// <typeparam name="T">Тип элемента.</typeparam>
		/// <returns>Список всех элементов для обновлении указанного типа.</returns>
		public virtual IList<Type> GetUpdateParts<T>()
		{
			// Null rather than an empty list. Consumers expecting the nesting order described in
			// the remarks receive nothing unless this method is overridden.
			return null;
		}

		#endregion
	}
}
