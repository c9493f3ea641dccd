namespace Lannorex.ContentManagementFramework.Administration.Controllers
{
    using System.Linq;
    using System.Web.Mvc;

    #if !SILVERLIGHT
    using BizFacade.Services;
    using Domain;
    using Telerik.Web.Mvc;
    using DomainFramework.BusinessService;
    using DomainFramework.Common.Locator;

    public class CmsMediaContentTagController : CmsAdminController<CmsMediaContentTag>
    {
        #region Services

        public readonly IEntityBusinessService<CmsMediaContentTag, int> _mediaContentTagService;

        #endregion

        public CmsMediaContentTagController()
        {
            this._mediaContentTagService = new BusinessServiceFacade<CmsMediaContentTag, int>();
        }

        public ActionResult Index(int? pageSize)
        {
            int ps = pageSize ?? this.DefaultPageSize;
            var mediaContentTags = this._mediaContentTagService.FindAll();

            this.ViewBag.PageSize = ps;
            this.ViewBag.Total = mediaContentTags.Count();

            return this.View(mediaContentTags);
        }

        [HttpPost]
        public ActionResult AllTags()
        {
            var mediaContentTags = this._mediaContentTagService.FindAll();

            return this.Json(mediaContentTags);
        }

        [GridAction]
        public ActionResult _Index(int? pageSize)
        {
            var mediaContentTags = this._mediaContentTagService.FindAll();

            return this.View(new GridModel<CmsMediaContentTag> { Data = mediaContentTags });
        }

        protected override bool _AddCategory(string categoryName)
        {
            this._mediaContentTagService.Add(new CmsMediaContentTag { TagName = categoryName });

            return true;
        }

        protected override bool _EditCategory(int id,  string categoryName)
        {
            this._mediaContentTagService.Save(new CmsMediaContentTag { Id = id, TagName = categoryName });

            return true;
        }

        protected override bool _Delete(int id)
        {
            this._mediaContentTagService.Remove(new CmsMediaContentTag { Id = id });

            return true;
        }
    }
    #endif
}
