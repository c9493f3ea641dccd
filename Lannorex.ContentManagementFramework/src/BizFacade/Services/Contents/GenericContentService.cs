using Lannorex.ContentManagementFramework.BizFacade.Services.Contents.Queryable;
using Lannorex.ContentManagementFramework.Domain;
using System.Linq;
using System.Linq.Expressions;

namespace Lannorex.ContentManagementFramework.BizFacade.Services.Contents
{
	/// <summary>
	/// Сервис для получения данных из CMS по типу контента
	/// </summary>
	public static class GenericContentService
	{
	    /// <summary>
	    /// Получить список записей по заданному типу контента
	    /// </summary>
		public static IQueryable<GenericCmsEntity> GetAll(int typeId)
        {
            // The false flag limits the query to current records; GetAllRevisions passes true to
            // include every revision of the type. Nothing runs until the query is enumerated.
            return new CmsContentQueryable(typeId, false);
        }

        /// <summary>
        /// Получить список всех ревизий записей по заданному типу контента
        /// </summary>
        public static IQueryable<GenericCmsEntity> GetAllRevisions(int typeId)
        {
            // Same source as GetAll but with revisions included, so one content item can appear
            // more than once.
            return new CmsContentQueryable(typeId, true);
        }
	}
}
