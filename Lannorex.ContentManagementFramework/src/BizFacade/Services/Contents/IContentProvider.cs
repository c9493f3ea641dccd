using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.BizFacade.Services.Contents
{
	/// <summary>
	/// Reads content items of one type; a selector, when given, limits the columns read.
	/// </summary>
	public interface IContentProvider<TEntity> where TEntity : class, IContentItem, IEntityObject<int>, new()
	{
		IEnumerable<TEntity> FindAll(Expression<Func<TEntity, object>> selector);

		IEnumerable<TEntity> Find(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selector);

		/// <summary>
		/// The item with the public content id.
		/// </summary>
		TEntity FindOne(int id);

		TEntity FindOne(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selector);
	}
}
