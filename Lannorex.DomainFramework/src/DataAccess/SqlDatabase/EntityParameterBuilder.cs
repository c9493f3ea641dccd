/*
 * Creates compiled property getters for TEntity once per property name and reuses them from a
 * thread-shared cache. Each getter is paired with the property name as the parameter name in a
 * SqlParameterInfo.
 */
using System;
using System.Collections.Concurrent;
using System.Linq.Expressions;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.DomainFramework.DataAccess.SqlDatabase
{
	internal static class EntityParameterBuilder<TEntity>
	{
		private readonly static ConcurrentDictionary<string, SqlParameterInfo> _propertyDelegates = new ConcurrentDictionary<string, SqlParameterInfo>();

		public static SqlParameterInfo BuildPropertyDelegate(string propertyName)
		{
			return _propertyDelegates.GetOrAdd(
				propertyName,
				s =>
				{
					// The compiled lambda is p => (object)((TEntity)p).Property. Value-type
					// properties are boxed, and passing an object that is not a TEntity throws
					// InvalidCastException.
					var objParam = Expression.Parameter(typeof(object), "p");
					Expression expression = Expression.Convert(objParam, typeof(TEntity));
					expression = Expression.Property(expression, propertyName);
					expression = Expression.Convert(expression, typeof(object));
					var lambda = Expression.Lambda<Func<object, object>>(expression, objParam);

					return new SqlParameterInfo
					{
						GetterDelegate = lambda.Compile(),
						Name = propertyName
					};
				});
		}
	}
}
