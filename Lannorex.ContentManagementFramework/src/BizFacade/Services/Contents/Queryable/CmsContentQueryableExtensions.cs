using System;
using System.Linq;
using System.Linq.Expressions;
using System.Reflection;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable
{
	/// <summary>
	/// The query methods of content queries that LINQ does not have: each adds its call to the
	/// query, where CmsContentQueryBuilder reads it.
	/// </summary>
	public static class CmsContentQueryableExtensions
	{
		/// <summary>
		/// Joins contents of another type whose primaryKey equals the row's foreignKey, adding the
		/// selected columns.
		/// </summary>
		public static IQueryable<GenericCmsEntity> JoinContent(this IQueryable<GenericCmsEntity> source, int typeId, string primaryKey, string foreignKey, Func<string[]> select)
		{
			return Add(source, Method("JoinContent", false), Expression.Constant(typeId), Expression.Constant(primaryKey), Expression.Constant(foreignKey), Expression.Constant(select));
		}

		/// <summary>
		/// Joins the stored rows of an entity type whose primaryKey equals the row's foreignKey,
		/// adding the selected columns.
		/// </summary>
		public static IQueryable<GenericCmsEntity> JoinWith(this IQueryable<GenericCmsEntity> source, string primaryKey, string foreignKey, Func<string[]> select, Type type)
		{
			return Add(source, Method("JoinWith", false), Expression.Constant(primaryKey), Expression.Constant(foreignKey), Expression.Constant(select), Expression.Constant(type));
		}

		/// <summary>
		/// Joins the stored rows of T whose key (primaryKey) equals the row's foreignKey, adding the
		/// properties of the columns selector.
		/// </summary>
		public static IQueryable<GenericCmsEntity> JoinWith<T>(this IQueryable<GenericCmsEntity> source, Expression<Func<T, object>> primaryKey, string foreignKey, Expression<Func<T, object>> columns)
		{
			return Add(source, Method("JoinWith", true).MakeGenericMethod(typeof(T)), Expression.Quote(primaryKey), Expression.Constant(foreignKey), Expression.Quote(columns));
		}

		/// <summary>
		/// Reads only the named columns.
		/// </summary>
		public static IQueryable<GenericCmsEntity> SelectProperties(this IQueryable<GenericCmsEntity> source, params string[] properties)
		{
			return Add(source, Method("SelectProperties", false), Expression.Constant(properties));
		}

		/// <summary>
		/// True when the entity's value of the property equals the value, compared as text so that
		/// a value from a query string matches a number.
		/// </summary>
		public static bool PropertyEquals(this GenericCmsEntity entity, string propertyName, object value)
		{
			Guard.ArgumentNotNull(entity, "entity");
			object own = entity[propertyName];
			return own == null || value == null ? own == value : own.ToString() == value.ToString();
		}

		private static MethodInfo Method(string name, bool isGeneric)
		{
			return typeof(CmsContentQueryableExtensions).GetMethods()
				.Single(p => p.Name == name && p.IsGenericMethodDefinition == isGeneric);
		}

		private static IQueryable<GenericCmsEntity> Add(IQueryable<GenericCmsEntity> source, MethodInfo method, params Expression[] arguments)
		{
			Guard.ArgumentNotNull(source, "source");
			return source.Provider.CreateQuery<GenericCmsEntity>(
				Expression.Call(null, method, new[] { source.Expression }.Concat(arguments)));
		}
	}
}
