using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using Lannorex.ContentManagementFramework.Domain.Commands;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.ContentManagementFramework.SystemFacade;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.Domain.Bases
{
	/// <summary>
	/// Базовая реализация сущности сайтового объекта.
	/// </summary>
	[Serializable]
	public abstract class CmsContentBasedEntity : CmsTrackingEntityObject, IPublishedEntityObject
	{
		/// <summary>
		/// Gets the ContentType.
		/// </summary>
		public abstract string ContentType { get; }

		/// <summary>
		/// Gets the DateFormat.
		/// </summary>
		public virtual string DateFormat
		{
			get
			{
				// In a custom format, '/' becomes the current culture's date separator, so the
				// output can differ by culture.
				return "dd/MM/yyyy";
			}
		}

        /// <summary>
        /// Gets or sets пользователя, создавшего элемент.
        /// </summary>
	    public virtual string UserCreatedBy { get; set; }

        /// <summary>
        /// Gets the PublicationDates.
        /// </summary>
		public virtual string PublicationDates
        {
            get
            {
                // This gives "start - end", or only the start when no end date is set.
                var publicationDates = DatePublished.ToString(DateFormat);
                if (this.PublishEndDate != null) publicationDates += " - " + this.PublishEndDate.Value.ToString(DateFormat);
                return publicationDates;
            }
        }

        /// <summary>
        /// Gets true, если элемент опубликован в текущий момент.
        /// </summary>
		[System.Xml.Serialization.XmlIgnore]
		[System.Web.Script.Serialization.ScriptIgnore]
        public bool IsCurrentlyPublished
        {
            get
            {
                // Local time is used. Both bounds are inclusive, and a missing end date leaves the
                // window open via DateTime.MaxValue.
                DateTime now = DateTime.Now;
                return IsPublished && (now >= DatePublished && now <= this.PublishEndDate.GetValueOrDefault(DateTime.MaxValue));
            }
        }

        /// <summary>
        /// Gets the DateAndTime публикации элемента.
        /// </summary>
        /// <value>The DateAndTime публикации элемента.</value>
		[System.Xml.Serialization.XmlIgnore]
		[System.Web.Script.Serialization.ScriptIgnore]
        public DateTime DatePublished
        {
            // Without a start date, the creation date counts as the start of publication.
            get { return this.PublishStartDate.HasValue ? this.PublishStartDate.Value : this.DateCreated; }
        }

        /// <summary>
        /// Gets or sets DateAndTime начала публикации элемента.
        /// </summary>
        /// <value>DateAndTime начала публикации элемента.</value>
		public virtual DateTime? PublishStartDate { get; set; }

        /// <summary>
        /// Gets or sets DateAndTime завершения публикации элемента.
        /// </summary>
        /// <value>DateAndTime завершения публикации элемента.</value>
		public virtual DateTime? PublishEndDate { get; set; }
        
        /// <summary>
        /// Gets or sets признак публикации элемента.
        /// </summary>
		public virtual bool IsPublished { get; set; }
	}
}
