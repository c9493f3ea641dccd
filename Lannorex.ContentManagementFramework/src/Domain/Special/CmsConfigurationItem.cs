/*
 * Holds one configuration entry (a title, a description, a management URL and an image URL) as an
 * entity that always reports itself as new and never as created. It keeps its own id field and
 * does not support id increments. Equality and hashing depend only on the four text fields, and
 * ToString returns the serialized form of the item. CmsContentTypeCategory is a plain id and
 * category-name pair.
 */
using System;
using System.Data.SqlTypes;
using System.Diagnostics.CodeAnalysis;
using Lannorex.DomainFramework.Domain;
using Lannorex.DomainFramework.Common;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;
using System.Xml.Serialization;
using System.Runtime.InteropServices;

namespace Lannorex.ContentManagementFramework.Domain.Special
{
    [Serializable]
    [ComVisibleAttribute(false)]
    public class CmsConfigurationItem : Int32EntityObject
    {
        private string title;
        private string description;
        private string managementUrl;
        private string imageUrl;
        /// <summary>
        /// Backs the overridden Id below, separately from any storage in the base class.
        /// </summary>
        private int id;

        [ComVisibleAttribute(false)]
        public string Title { [ComVisibleAttribute(false)] get => title; [ComVisibleAttribute(false)] set => title = value; }

        [ComVisibleAttribute(false)]
        public string Description { [ComVisibleAttribute(false)] get => description; [ComVisibleAttribute(false)] set => description = value; }

        [ComVisibleAttribute(false)]
        public string ManagementUrl { [ComVisibleAttribute(false)] get => managementUrl; [ComVisibleAttribute(false)] set => managementUrl = value; }

        [ComVisibleAttribute(false)]
        public string ImageUrl { [ComVisibleAttribute(false)] get => imageUrl; [ComVisibleAttribute(false)] set => imageUrl = value; }

        [ComVisibleAttribute(false)]
        public override string ToString()
        {
            // Returns the output of EntitySerializator.StoreMe for this item, not a display title.
            return EntitySerializator.StoreMe(this);
        }

        [ComVisibleAttribute(false)]
        public override bool IsCreated
        {
            [ComVisibleAttribute(false)]
            get { return false; }
        }

        [ComVisibleAttribute(false)]
        public override bool IsNew
        {
            [ComVisibleAttribute(false)]
            get { return true; }
        }

        [ComVisibleAttribute(false)]
        public override string TypeParameter => "CmsConfigurationItem";

        /// <summary>
        /// Excluded from XML serialization, so the id is not written there.
        /// </summary>
        [XmlIgnore]
        [ComVisibleAttribute(false)]
        public override int Id { [ComVisibleAttribute(false)] get => id; [ComVisibleAttribute(false)] set => id = value; }

        [ComVisibleAttribute(false)]
        public override void IncreaseId()
        {
            // Any caller that tries to advance the id gets an exception.
            throw new NotSupportedException();
        }

        [ComVisibleAttribute(false)]
        public override bool Equals(object obj)
        {
            // Two objects are equal when they are configuration items whose four text fields match.
            var other = obj as CmsConfigurationItem;
            // Non-configuration objects and null give false here, without reaching the guards in
            // the two-argument overload.
            return other != null && Equals(this, other);
        }

        [ComVisibleAttribute(false)]
        public override int GetHashCode()
        {
            // Hashes the same four fields that equality compares, so equal items give equal
            // hashes; null fields format as empty text.
            return string.Format("{0}{1}{2}{3}", Title, Description, ImageUrl, ManagementUrl).GetHashCode();
        }

        [ComVisibleAttribute(false)]
        public override bool Equals(IEntityObject<int> x, IEntityObject<int> y)
        {
            // Unlike the one-argument Equals, null arguments throw here instead of returning
            // false.
            Guard.ArgumentNotNull(x, "x");
            Guard.ArgumentNotNull(y, "y");

            var sourceX = x as CmsConfigurationItem;
            var sourceY = y as CmsConfigurationItem;

            if (sourceX == null || sourceY == null)
            {
                return false;
            }

            // The comparison is ordinal and case-sensitive, and Id is ignored, so two items with
            // different ids but the same text are equal.
            return string.Equals(sourceX.Title, sourceY.Title) &&
                string.Equals(sourceX.Description, sourceY.Description) &&
                string.Equals(sourceX.ImageUrl, sourceY.ImageUrl) &&
                string.Equals(sourceX.ManagementUrl, sourceY.ManagementUrl);
        }

        [ComVisibleAttribute(false)]
        public override int GetHashCode(IEntityObject<int> obj)
        {
            Guard.ArgumentNotNull(obj, "obj");
            // Dispatches to the object's own GetHashCode, so configuration items get the
            // field-based hash above.
            return obj.GetHashCode();
        }
    }

    /// <summary>
    /// A simple id and name pair that is not derived from the entity base class.
    /// </summary>
    [Serializable]
    [ComVisibleAttribute(false)]
    public class CmsContentTypeCategory
    {
        private int id;
        private string category;

        [ComVisibleAttribute(false)]
        public int Id { [ComVisibleAttribute(false)] get => id; [ComVisibleAttribute(false)] set => id = value; }

        [ComVisibleAttribute(false)]
        public string Category { [ComVisibleAttribute(false)] get => category; [ComVisibleAttribute(false)] set => category = value; }
    }
}
