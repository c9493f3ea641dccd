using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.BizFacade.Services.Contents;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.Web.Etc;
using Telerik.Web.Mvc;

namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
	/// <summary>
	/// Controller for management of ContentTypes.
	/// </summary>
	public class CmsContentTypeController : CmsAdminController<CmsContentType>
	{
		private CmsContentTypeService _contentTypeService;

		protected virtual CmsContentTypeService ContentTypeService
		{
			get { return _contentTypeService ?? ( _contentTypeService = new CmsContentTypeService() ); }
		}

		/// <summary>
		/// Action for show ContentTypes.
		/// </summary>
		/// <param name="pageSize">The page size.</param>
		/// <returns></returns>
		public virtual ActionResult Index( int? pageSize )
		{
			// With no page size given, DefaultPageSize is used.
			var pageSizeValue = pageSize.HasValue ? pageSize.GetValueOrDefault() : DefaultPageSize;
			var contentTypes = ContentTypeService.FindAllNonSystem();

			ViewBag.PageSize = pageSizeValue;
			// Total is counted over the whole non-system list.
			ViewBag.Total = contentTypes.Count();

			return View( contentTypes );
		}

		/// <summary>
		/// Action for receiving data from the client for display.
		/// </summary>
		/// <param name="pageSize">The page size.</param>
		/// <returns></returns>
		[GridAction]
		public virtual ActionResult _Index( int? pageSize )
		{
			// Returns the whole non-system list to the grid, and pageSize is not used here.
			var contentTypes = ContentTypeService.FindAllNonSystem();
			return View( new GridModel { Data = contentTypes } );
		}

		/// <summary>
		/// Action to add a new ContentType.
		/// </summary>
		/// <returns></returns>
		public virtual ActionResult Add()
		{
			return View();
		}

		/// <summary>
		/// Action for add new ContentType. A response from the client.
		/// </summary>
		/// <param name="model">Model for adding.</param>
		/// <returns></returns>
		[HttpPost]
		public virtual ActionResult Add( CmsContentTypeModel model )
		{
			ActionResult result = null;

			if( model != null )
			{
				if( ModelState.IsValid )
				{
					var entity = model.ToDomainEntity();

					ContentTypeService.Add( entity );
					// The scheme is rebuilt after Add so that it uses the id the new entity has
					// just been given.
					ContentSchemeManager.ChangeSchemeForType( entity.Id );

					result = RedirectToAction( "Index" );
				}
			}

			// When the model is null or invalid, the form is shown again with the entered values.
			return result ?? View( model );
		}

		/// <summary>
		/// Action to edit ContentType.
		/// </summary>
		/// <param name="id">Identificator of model.</param>
		/// <returns></returns>
		public ActionResult EditDetails( int id )
		{
			return View( ContentTypeService.FindOne( id ) );
		}

		/// <summary>
		/// Action for editing a model data. A response from the client.
		/// </summary>
		/// <param name="model">Model for editing.</param>
		/// <returns></returns>
		[HttpPost]
		public virtual ActionResult EditDetails( CmsContentTypeModel model )
		{
			ActionResult result = null;

			if( model != null )
			{
				if( ModelState.IsValid )
				{
					ContentTypeService.Save( model.ToDomainEntity() );
					// After saving, the user goes to the full Edit page, not back to EditDetails.
					result = RedirectToAction( "Edit", new { id = model.Id } );
				}
			}

			return result ?? View( model );
		}

		/// <summary>
		/// Action to edit ContentType.
		/// </summary>
		/// <param name="id">Identificator of model.</param>
		/// <param name="isInAjax">A value indicating whether the request Ajax.</param>
		/// <param name="page">Page number</param>
		/// <returns></returns>
		public virtual ActionResult Edit( int id, bool isInAjax = false, int page = 1 )
		{
			ActionResult result = null;

			ViewBag.IsInAjax = isInAjax;

			// Ids of zero or less and unknown ids both send the user back to Index.
			if( id > 0 )
			{
				var response = ContentTypeService.FindOne( id );
				if( response != null )
				{
					// Ajax requests get only the partial view, without the layout.
					result = isInAjax ? (ActionResult)PartialView( response ) : View( response );
				}
			}

			return result ?? RedirectToAction( "Index" );
		}

		/// <summary>
		/// Action to get data for a selected ContentType.
		/// </summary>
		/// <param name="id">ID ContentType.</param>
		/// <returns></returns>
		public virtual ActionResult ContentTypeDetails( int id )
		{
			var model = new CmsContentTypeModel();

			model.Init( id );

			return PartialView( model );
		}

		/// <summary>
		/// Action to Get All Categories
		/// </summary>
		/// <param name="id">Identificator of ContentType.</param>
		/// <returns></returns>
		public virtual ActionResult AllCategories( int id )
		{
			ViewBag.ContentTypeId = id;

			// Stores the current type id for _AddCategory, which takes only a category name.
			new CmsAdminContentCategoryModel { ContentTypeId = id }.SaveMemento();

			CmsContentType contentTypeInfo;
			return PartialView( GetContentTypeCategories( id, out contentTypeInfo ) );
		}

		/// <summary>
		/// Action to get ContentTypes Meta Fields.
		/// </summary>
		/// <param name="id">ID ContentType.</param>
		/// <returns></returns>
		public ActionResult MetaFields( int id )
		{
			var result = ContentTypeService.FindOne( id );

			return View( result );
		}

		/// <summary>
		/// Action to add a new fields in ContentType.
		/// </summary>
		/// <param name="typeId">Identificator of ContentType.</param>
		/// <returns></returns>
		[HttpGet]
		public ActionResult AddMeta( int typeId )
		{
			return new CmsContentMetaController( typeId ).Add();
		}

		/// <summary>
		/// Action for add new fields in ContentType. A response from the client.
		/// </summary>
		/// <param name="model">Model for adding.</param>
		/// <param name="typeId">Identificator of ContentType.</param>
		/// <param name="valueSettings">Property values.</param>
		/// <returns></returns>
		[HttpPost]
		public ActionResult AddMeta(
			CmsEntityMetaFieldLinkModel model, int typeId,
			[ModelBinder( typeof( EntityMetaLinkValuesBinder ) )] string valueSettings )
		{
			// The field is saved by a helper controller for this type. Its outcome is checked
			// below through this controller's ModelState.
			var result = new CmsContentMetaController( typeId ) { ViewData = ViewData }.Add( model, valueSettings );

			// The storage scheme is rebuilt only when validation passed, so an invalid field
			// leaves the scheme unchanged.
			if ( ModelState.IsValid )
			{
				ContentSchemeManager.ChangeSchemeForType( typeId );
			}

			return result;
		}

		/// <summary>
		/// Action to edit fields in ContentType.
		/// </summary>
		/// <param name="typeId">Identificator of ContentType.</param>
		/// <param name="id">Identificator of field.</param>
		/// <returns></returns>
		[HttpGet]
		public ActionResult EditMeta( int typeId, int id )
		{
			return new CmsContentMetaController( typeId ).Edit( id );
		}

		/// <summary>
		/// Action for editing a model data. A response from the client.
		/// </summary>
		/// <param name="model">Model fields for editing.</param>
		/// <param name="typeId">Identificator of ContentType.</param>
		/// <param name="valueSettings">Property values.</param>
		/// <returns></returns>
		[HttpPost]
		public ActionResult EditMeta(
			CmsEntityMetaFieldLinkModel model, int typeId,
			[ModelBinder( typeof( EntityMetaLinkValuesBinder ) )] string valueSettings )
		{
			var result = new CmsContentMetaController( typeId ) { ViewData = ViewData }.Edit( model, valueSettings );

			// The same order as AddMeta: save the field first, then rebuild the scheme only if the
			// model is valid.
			if ( ModelState.IsValid )
			{
				ContentSchemeManager.ChangeSchemeForType( typeId );
			}

			return result;
		}

		/// <summary>
		/// Action to get data for a AllCategories.
		/// </summary>
		/// <param name="id">ID ContentType.</param>
		/// <returns></returns>
		[GridAction]
		public virtual ActionResult _AllCategories( int id )
		{
			ViewBag.ContentTypeId = id;

			CmsContentType contentTypeInfo;
			return PartialView( new GridModel { Data = GetContentTypeCategories( id, out contentTypeInfo ) } );
		}

		/// <summary>
		/// Method for deleting the selected model.
		/// </summary>
		/// <param name="id">Identificator of model.</param>
		/// <returns></returns>
		protected override bool _Delete( int id )
		{
			// Always reports success, so whether the delete worked depends only on Remove not
			// throwing.
			ContentTypeService.Remove( id );

			return true;
		}

		/// <summary>
		/// Always returns a sequence, empty when the id is not positive, the type is not found or
		/// it has no category container. The out value is null in the first two cases.
		/// </summary>
		protected virtual IEnumerable<CmsContentTypeCategory> GetContentTypeCategories( int id,
			out CmsContentType contentType )
		{
			IEnumerable<CmsContentTypeCategory> result = null;
			contentType = null;

			if( id > 0 )
			{
				contentType = ContentTypeService.FindOne( id );
				if( contentType != null )
				{
					var container = contentType.GetMetaValue<CmsContentTypeCategoryContainer>( "cmsContentTypeCategories" );
					if( container != null )
					{
						result = container.Categories;
					}
				}
			}

			return result ?? new List<CmsContentTypeCategory>();
		}

		protected override bool _AddCategory( string categoryName )
		{
			var result = false;
			// The content type id comes from the memento saved by AllCategories, so categories can
			// only be added after that action has run in the same context. With no memento,
			// nothing is added and false is returned.
			var memento = new CmsAdminContentCategoryModel().RestoreMemento();

			if ( memento != null )
			{
				CmsContentType contentTypeInfo;
				var categories = GetContentTypeCategories( memento.ContentTypeId, out contentTypeInfo );

				if ( contentTypeInfo != null )
				{
					// New id is the current count plus one, so with 3 categories the next gets id
					// 4. Ids are only distinct while no category has been taken out of the stored
					// array.
					var lastId = categories.Count() + 1;
					
					// The whole category array is written back under the
					// "cmsContentTypeCategories" meta key, the old entries followed by the new
					// one.
					contentTypeInfo.SetMetaValue( "cmsContentTypeCategories", new CmsContentTypeCategoryContainer
						{
							Categories = categories.Concat( new[]
								{
									new CmsContentTypeCategory
										{
											Id = lastId,
											Category = categoryName
										}
								} ).ToArray()
						}, true );

					result = true;
				}
			}

			return result;
		}

		public ActionResult GetAddtionalViewForm( string name )
		{
			// Type id 0 is passed because building the form needs only the name.
			return new CmsContentMetaController( 0 ).GetAddtionalViewForm( name );
		}

		/// <summary>
		/// Rebuilds the storage scheme on demand, for example after changes made outside these
		/// actions, then goes back to Edit.
		/// </summary>
		public ActionResult RebuildView( int id )
		{
			ContentSchemeManager.ChangeSchemeForType( id );

			return RedirectToAction( "Edit", new { id } );
		}
	}
}
