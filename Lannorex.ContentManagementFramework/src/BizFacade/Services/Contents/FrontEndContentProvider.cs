using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Domain;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.DataAccess.Contents;

namespace Lannorex.ContentManagementFramework.BizFacade.Services.Contents
{
	/// <summary>
	/// Провайдер данных CMS для FrontEnd сайта.
	/// </summary>
	public class FrontEndContentProvider<TEntity> : IContentProvider<TEntity> where TEntity : class, IContentItem, IEntityObject<int>, new()
	{
		/// <summary>
		/// Static per closed generic type, so each TEntity has its own dictionary and registers its
		/// data access policy once.
		/// </summary>
		private static Dictionary<Type, bool> dataAccessSet = new Dictionary<Type, bool>();
		private static IEntityBusinessService<TEntity, int> service;
		protected static IEntityBusinessService<TEntity, int> Service
		{
			get
			{
				// Lazily created and shared by all providers of the same TEntity; the check is not
				// locked, so concurrent first calls may each create a facade.
				if (service == null)
					service = new BusinessServiceFacade<TEntity, int>();

				return service;
			}
		}
		
		/// <summary>
		/// Получить все записи с заданным выборочным полям.
		/// </summary>
		public IEnumerable<TEntity> FindAll(Expression<Func<TEntity, object>> selector)
		{
			// Registration must happen before the first service call for this entity type.
			EnsureDataAccess();

			// A null selector loads full entities; otherwise only the selected properties are
			// requested.
			return selector == null ? Service.FindAll() : Service.FindAll(selector);
		}
		private void EnsureDataAccess()
		{
			var type = typeof(TEntity);
			// The check and the write are not locked, so two threads may both call Register for
			// the same type.
			if (!dataAccessSet.ContainsKey(type))
			{
				ContentItemDataAccessPolicy.Register<TEntity>();
				dataAccessSet[type] = true;
			}
		}

		/// <summary>
		/// Найти запись по условию с заданным выборочным полям.
		/// </summary>
		public IEnumerable<TEntity> Find(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selector)
		{
			EnsureDataAccess();

			return selector == null ? Service.Find(expression) : Service.Find(expression, selector);
		}
		
		/// <summary>
		/// Получить контент по Id
		/// </summary>
		public TEntity FindOne(int id)
		{
			EnsureDataAccess();

			// Matches on PublicContentId, not on the entity key, so the id is the public content
			// id.
			return Service.FindOne(p => p.PublicContentId == id);
		}

		/// <summary>
		/// Найти запись по условию с заданным выборочным полям
		/// </summary>
		public TEntity FindOne(Expression<Func<TEntity, bool>> expression, Expression<Func<TEntity, object>> selector)
		{
			EnsureDataAccess();

			// A null selector returns the full entity, as in FindAll.
			return selector == null ? Service.FindOne(expression) : Service.FindOne(expression, selector);
		}

	}

}
