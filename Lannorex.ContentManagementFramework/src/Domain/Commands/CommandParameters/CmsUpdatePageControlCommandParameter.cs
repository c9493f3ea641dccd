/*
 * Bundles a page control's content, view and model values, order and admin caption with its
 * module, site, language and tracking data for an update command. SiteCategory is recomputed on
 * every read, and IsNew is derived from Id.
 */
using System;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters
    {
    public class CmsUpdatePageControlCommandParameter : IEntityCommandParameter, ILocalizedEntityObject, ISiteAwareEntityObject, ITrackingEntityObject
        {
        public int? PageControlContentId { get; set; }
        public int? ModuleId { get; set; }
        public string PageControlContent { get; set; }
        public string PageControlViewValue { get; set; }
        public string PageControlModelValue { get; set; }
        public int PageControlOrder { get; set; }
        public string AdminCaption { get; set; }
        public int Id { get; set; }
        public int? SiteGroupId { get; set; }
        public int? SiteId { get; set; }

        public SiteAwareCategory SiteCategory
            {
            get { return this.GetCategory(); }
            }
        /// <summary>
        /// True only while Id is 0: Id 0 gives true and Id 12 gives false. This marks the parameter
        /// as describing a control that has not been saved yet.
        /// </summary>
        public bool IsNew
            {
            get { return this.Id == 0; }
            }

        public int CreatedBy { get; set; }
        public DateTime DateCreated { get; set; }
        public int? LastUpdatedBy { get; set; }
        public DateTime? DateLastUpdated { get; set; }
        public int? SystemLanguageId { get; set; }
        }
    }
