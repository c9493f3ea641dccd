/*
 * Stores and loads entities of one type in SQL Server, running every database call on the
 * connection and transaction of the current SQL unit of work. Each command, the id-based FindOne
 * and FindAll (without a select expression) pick one of two paths. When the matching stored
 * procedure name is set, the procedure is called. When it is null or empty, SqlQueryBuilder builds
 * a text statement. Parameter values for built statements come from running each SqlParameterInfo
 * getter against the entity or the filter expression. Rows are turned into entities by the Mapper,
 * which is resolved lazily, while command-object methods let the command run itself.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Linq.Expressions;
using Lannorex.DomainFramework.Common.Exceptions;
using Lannorex.DomainFramework.Common.Locator;
using Lannorex.DomainFramework.CacheService;
using Lannorex.DomainFramework.DataAccess.ExpressionSlicers;
using Lannorex.DomainFramework.Domain;
using Lannorex.DomainFramework.Common;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
	/// <summary>
	/// Base entity data repository.
	/// Provides base implementation for saving data in MS SQL.
	/// </summary>
	/// <typeparam name="TEntity">Type of entity object.</typeparam>
	/// <typeparam name="TKey">Type of entity key.</typeparam>
	/// <remarks>
	/// <see cref="SqlEntityDataRepositoryConfiguration{TEntity,TKey}" /> - data repository configuration utility.
	/// </remarks>
	public class DynamicSqlEntityDataRepository<TEntity, TKey> : IEntityDataRepository<TEntity, TKey>
		where TEntity : class, IEntityObject<TKey>, new()
		where TKey : IComparable<TKey>, IEquatable<TKey>
	{
		#region Static members

		/// <summary>
		/// Creates one SqlParameter per info by calling its getter on the given object, which is an
		/// entity or an expression. A null getter result becomes DBNull.Value so the parameter is
		/// sent as SQL NULL. A null info list yields an empty list, not null, so callers can pass
		/// it on directly.
		/// </summary>
		private static IList<SqlParameter> BuildSqlParamteres(IEnumerable<SqlParameterInfo> parameterInfos, object parameter)
		{
			return parameterInfos == null ?
				(IList<SqlParameter>)new List<SqlParameter>() :
				parameterInfos
					.Select(p => new SqlParameter(p.Name, p.GetterDelegate(parameter) ?? DBNull.Value))
					.ToList();
		}

		#endregion

		#region Fields

		/// <summary>
		/// Backing field for Mapper; it stays null until Mapper is first read or assigned.
		/// </summary>
		private ISqlEntityDataMapper<TEntity, TKey> _mapper;

		#endregion

		#region Properties

		public bool SetIdInSaveMethod { get; set; }

		/// <summary>
		/// When null or empty, Add builds an INSERT statement instead of calling a stored
		/// procedure.
		/// </summary>
		public virtual string AddSpName { get; set; }

		/// <summary>
		/// When null or empty, Save builds an UPDATE statement instead.
		/// </summary>
		public virtual string UpdateSpName { get; set; }

		/// <summary>
		/// When null or empty, Remove builds a DELETE statement from an Id filter instead.
		/// </summary>
		public virtual string RemoveSpName { get; set; }

		/// <summary>
		/// When null or empty, FindOne(TKey) builds a SELECT from an Id filter instead.
		/// </summary>
		public virtual string FindOneSpName { get; set; }

		/// <summary>
		/// When null or empty, FindAll() builds a SELECT instead; FindAll with a select expression
		/// always builds its query.
		/// </summary>
		public virtual string FindAllSpName { get; set; }

		#endregion

		#region Protected Members

		/// <summary>
		/// On first read, reuses the default mapper registered in the service locator for this
		/// TEntity/TKey pair. If there is none, it creates one from
		/// SqlEntityDataRepositoryConfiguration and registers it as the default, so later lookups
		/// get the same instance. The result is kept in _mapper, and the setter replaces it without
		/// touching the locator.
		/// </summary>
		protected virtual ISqlEntityDataMapper<TEntity, TKey> Mapper
		{
			get
			{
				if (_mapper == null) 
				{
					if (!DependencyServiceLocator.Current.IsDefaultServiceRegistered<ISqlEntityDataMapper<TEntity, TKey>>())
					{
						_mapper = SqlEntityDataRepositoryConfiguration<TEntity, TKey>.CreateMapper();
						DependencyServiceLocator.Current.SetDefaultService<ISqlEntityDataMapper<TEntity, TKey>>(_mapper);
					}
					else
						_mapper = DependencyServiceLocator.Current.GetInstance<ISqlEntityDataMapper<TEntity, TKey>>();
				}

				return _mapper;
			}
			set { _mapper = value; }
		}

		/// <summary>
		/// Re-read on every call, so each operation uses whatever unit of work is current at that
		/// moment. A missing unit of work, or one that is not a SqlUnitOfWork, throws
		/// UnitOfWorkNotDefinedException before any SQL is built.
		/// </summary>
		protected virtual SqlUnitOfWork<TEntity> CurrentUnitOfWork
		{
			get
			{
				SqlUnitOfWork<TEntity> unitOfWork = UnitOfWorkController<TEntity>.GetCurrentUnitOfWork(true) as SqlUnitOfWork<TEntity>;

				if (unitOfWork == null)
					throw new UnitOfWorkNotDefinedException();

				return unitOfWork;
			}
		}

		#endregion

		#region IEntityDataRepository Members

		#region Command methods

		public void Add(TEntity entityObject)
		{
			Guard.ArgumentNotNull(entityObject, "entityObject");

			var unitOfWork = CurrentUnitOfWork;

			if(String.IsNullOrEmpty(AddSpName))
			{
				var queryInfo = SqlQueryBuilder.BuildInsertQuery<TEntity>(unitOfWork.Connection);

				// Only the built-statement path assigns Id from the value ExecuteNonQuery returns
				// (called with true as its last argument). The stored-procedure path below hands
				// the whole entity to ExecuteNonQueryWithMapping and does not assign Id here.
				entityObject.Id =  SqlUtility<TEntity, TKey>.ExecuteNonQuery(
					unitOfWork.Connection,
		            unitOfWork.Transaction,
					queryInfo.Query,
					BuildSqlParamteres(queryInfo.Parameters, entityObject),
					this.Mapper,
					CommandType.Text,
		            true
					);
			}
			else
			{
				SqlUtility<TEntity, TKey>.ExecuteNonQueryWithMapping(
					unitOfWork.Connection,
					unitOfWork.Transaction,
					this.AddSpName,
					entityObject,
					this.Mapper,
		            true);
			}

			
		}

		public void Save(TEntity entityObject)
		{
			Guard.ArgumentNotNull(entityObject, "entityObject");

			var unitOfWork = CurrentUnitOfWork;

			if (String.IsNullOrEmpty(UpdateSpName))
			{
				// The cast gives null when the entity does not implement IFieldTracker; the
				// builder receives that null as is.
				var tracker = entityObject as IFieldTracker;
				var queryInfo = SqlQueryBuilder.BuildUpdateQuery<TEntity>(unitOfWork.Connection, tracker);

				// A null query info means no statement is run, so Save returns without touching
				// the database.
				if (queryInfo != null)
				{
					SqlUtility<TEntity, TKey>.ExecuteNonQuery(
						unitOfWork.Connection,
						unitOfWork.Transaction,
						queryInfo.Query,
						BuildSqlParamteres(queryInfo.Parameters, entityObject),
						Mapper,
						CommandType.Text,
						false);
				}
			}
			else
			{
				SqlUtility<TEntity, TKey>.ExecuteNonQueryWithMapping(
					unitOfWork.Connection,
					unitOfWork.Transaction,
					this.UpdateSpName,
					entityObject,
					this.Mapper,
					false);
			}
		}

		public void Remove(TEntity entityObject)
		{
			Guard.ArgumentNotNull(entityObject, "entityObject");
			// Only the key matters for removal; the rest of the entity is ignored.
			Remove(entityObject.Id);
		}

		public void Remove(TKey id)
		{
			var unitOfWork = CurrentUnitOfWork;

			if (String.IsNullOrEmpty(RemoveSpName))
			{
				// Builds the filter p => p.Id.Equals(id) as an expression tree. It reads Id
				// through IEntityObject<TKey>, calls IEquatable<TKey>.Equals and embeds id as a
				// constant. The same filter shape is built in FindOne(TKey).
				var paramExpression = Expression.Parameter(typeof(TEntity), "p");
				var body = Expression.Call(Expression.Property(paramExpression, typeof(IEntityObject<TKey>), "Id"),
					typeof(IEquatable<TKey>).GetMethod("Equals", new[] { typeof(TKey) }), Expression.Constant(id));

				Expression<Func<TEntity, bool>> expression = SlicerHelper.AdaptEpression(Expression.Lambda<Func<TEntity, bool>>(body, paramExpression));

				var queryInfo = SqlQueryBuilder.BuildDeleteQuery<TEntity>(
					unitOfWork.Connection,
					expression);

				// Parameter values are read from the adapted filter expression, not from an
				// entity, because the key lives inside the expression's constant.
				SqlUtility<TEntity, TKey>.ExecuteNonQuery(
					unitOfWork.Connection,
					unitOfWork.Transaction,
					queryInfo.Query,
					BuildSqlParamteres(queryInfo.Parameters, expression),
					Mapper,
					CommandType.Text,
					false);
			}
			else
			{
				// The stored procedure gets an anonymous object whose only property is Id.
				SqlUtility<TEntity, TKey>.ExecuteNonQuery(
					unitOfWork.Connection,
					unitOfWork.Transaction,
					RemoveSpName,
					new
					{
						Id = id
					},
					Mapper
					);
			}

			
		}

		#endregion

		#region Query methods

		public TEntity FindOne(TKey id)
		{

			var unitOfWork = CurrentUnitOfWork;

			if (String.IsNullOrEmpty(FindOneSpName))
			{
				var paramExpression = Expression.Parameter(typeof(TEntity), "p");
				var body = Expression.Call(Expression.Property(paramExpression, typeof(IEntityObject<TKey>), "Id"),
					typeof(IEquatable<TKey>).GetMethod("Equals", new[] {typeof(TKey)}), Expression.Constant(id));

				Expression<Func<TEntity, bool>> expression = SlicerHelper.AdaptEpression(Expression.Lambda<Func<TEntity, bool>>(body, paramExpression));

				var queryInfo = SqlQueryBuilder.BuildFindQuery<TEntity>(unitOfWork.Connection, expression);

				// FirstOrDefault gives null when no row matches; extra matches are ignored.
				return SqlUtility<TEntity, TKey>.ExecuteReader(
					unitOfWork.Connection,
					unitOfWork.Transaction,
					queryInfo.Query,
					BuildSqlParamteres(queryInfo.Parameters, expression),
					Mapper,
					CommandType.Text).FirstOrDefault();

			}
			else
			{
				var entities = SqlUtility<TEntity, TKey>.ExecuteReader(
					unitOfWork.Connection,
					unitOfWork.Transaction,
					FindOneSpName,
					new
						{
							Id = id
						},
					Mapper
					);

				// Only this stored-procedure path guards against ExecuteReader returning null; the
				// built path above calls FirstOrDefault directly.
				return entities == null ? default(TEntity) : entities.FirstOrDefault();
			}
		}


		

		public virtual TEntity FindOne(Expression<Func<TEntity, bool>> expression)
		{
			var unitOfWork = CurrentUnitOfWork;

			// The caller's filter is replaced by its adapted form before the query is built. That
			// adapted form is also what the parameter getters read.
			expression = SlicerHelper.AdaptEpression(expression);
			var queryInfo = SqlQueryBuilder.BuildFindQuery<TEntity>(unitOfWork.Connection, expression);

			return SqlUtility<TEntity, TKey>.ExecuteReader(
				unitOfWork.Connection,
				unitOfWork.Transaction,
				queryInfo.Query,
				BuildSqlParamteres(queryInfo.Parameters, expression),
				Mapper,
				CommandType.Text).FirstOrDefault();
		}

		public TEntity FindOne(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selectExpression)
		{
			var unitOfWork = CurrentUnitOfWork;

			expression = SlicerHelper.AdaptEpression(expression);
			// The select expression only shapes the query; parameter values still come from the
			// filter expression alone.
			var queryInfo = SqlQueryBuilder.BuildFindQuery<TEntity>(unitOfWork.Connection, expression, selectExpression);

			return SqlUtility<TEntity, TKey>.ExecuteReader(
				unitOfWork.Connection,
				unitOfWork.Transaction,
				queryInfo.Query,
				BuildSqlParamteres(queryInfo.Parameters, expression),
				Mapper,
				CommandType.Text).FirstOrDefault();
		}




		public virtual IQueryable<TEntity> Find(Expression<Func<TEntity, bool>> expression)
		{
			var unitOfWork = CurrentUnitOfWork;

			expression = SlicerHelper.AdaptEpression(expression);
			var queryInfo = SqlQueryBuilder.BuildFindQuery<TEntity>(unitOfWork.Connection, expression);

			return SqlUtility<TEntity, TKey>.ExecuteReader(
				unitOfWork.Connection,
				unitOfWork.Transaction,
				queryInfo.Query,
				BuildSqlParamteres(queryInfo.Parameters, expression),
				Mapper,
				CommandType.Text).AsQueryable();
		}

		public IQueryable<TEntity> Find(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selectExpression)
		{
			var unitOfWork = CurrentUnitOfWork;

			expression = SlicerHelper.AdaptEpression(expression);
			var queryInfo = SqlQueryBuilder.BuildFindQuery<TEntity>(unitOfWork.Connection, expression, selectExpression);

			return SqlUtility<TEntity, TKey>.ExecuteReader(
				unitOfWork.Connection,
				unitOfWork.Transaction,
				queryInfo.Query,
				BuildSqlParamteres(queryInfo.Parameters, expression),
				Mapper,
				CommandType.Text).AsQueryable();
		}




		public IQueryable<TEntity> FindAll()
		{
			var unitOfWork = CurrentUnitOfWork;

			if (String.IsNullOrEmpty(FindAllSpName))
			{
				// Passes null to AdaptEpression and builds the find query from whatever it
				// returns. Parameters are then evaluated against that returned expression.
				var expression = SlicerHelper.AdaptEpression<TEntity>(null);
				var queryInfo = SqlQueryBuilder.BuildFindQuery<TEntity>(unitOfWork.Connection, expression);

				return SqlUtility<TEntity, TKey>.ExecuteReader(
					unitOfWork.Connection,
					unitOfWork.Transaction,
					queryInfo.Query,
					BuildSqlParamteres(queryInfo.Parameters, expression),
					Mapper,
					CommandType.Text).AsQueryable();
			}
			else
			{
				return SqlUtility<TEntity, TKey>.ExecuteReader(
					unitOfWork.Connection,
					unitOfWork.Transaction,
					FindAllSpName,
					null,
					Mapper).AsQueryable();

			}
		}

		public IQueryable<TEntity> FindAll(Expression<Func<TEntity, object>> selectExpression)
		{
			var unitOfWork = CurrentUnitOfWork;

			var expression = SlicerHelper.AdaptEpression<TEntity>(null);
			var queryInfo = SqlQueryBuilder.BuildFindQuery<TEntity>(unitOfWork.Connection, expression, selectExpression);

			return SqlUtility<TEntity, TKey>.ExecuteReader(
				unitOfWork.Connection,
				unitOfWork.Transaction,
				queryInfo.Query,
				BuildSqlParamteres(queryInfo.Parameters, expression),
				Mapper,
				CommandType.Text).AsQueryable();
		}


		#endregion

		#region Execution methods

		/// <summary>
		/// The command-based methods bypass the unit of work and Mapper; the command runs itself,
		/// and only a null command is checked here.
		/// </summary>
		public TEntity FindOne(IEntityCommand<TEntity> command)
		{
			Guard.ArgumentNotNull(command, "command");

			return command.ExecuteOne();
		}

		public IQueryable<TEntity> Find(IEntityCommand<TEntity> command)
		{
			Guard.ArgumentNotNull(command, "command");

			return command.Execute();
		}

		public void Execute(IEntityCommand<TEntity> command)
		{
			Guard.ArgumentNotNull(command, "command");

			// The queryable returned by command.Execute() is discarded.
			command.Execute();
		}

		#endregion

		#region CacheOptions

		public DataRepositoryCacheOptions CacheOptions
		{
			get
			{
				// Always reports FullCache, independent of any stored procedure names or mapper.
				return DataRepositoryCacheOptions.FullCache;
			}
		}
		#endregion

		#endregion
	}
}
