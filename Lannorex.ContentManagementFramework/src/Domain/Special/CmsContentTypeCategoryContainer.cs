/*
 * Serializable holder for an array of content type categories, whose string form comes from the
 * StoreMe extension method instead of the default type name.
 */
namespace Lannorex.ContentManagementFramework.Domain.Special
{
    using System;
    using System.Runtime.InteropServices;

    using Lannorex.ContentManagementFramework.SystemFacade.Extensions;

    /// <summary>
    /// The cms content type category container.
    /// </summary>
    [Serializable]
    [ComVisible(false)]
    public class CmsContentTypeCategoryContainer
    {
        /// <summary>
        /// The values.
        /// </summary>
        private CmsContentTypeCategory[] values;

        /// <summary>
        /// The array is passed through by reference; null is accepted and returned as is.
        /// </summary>
        [ComVisible(false)]
        public CmsContentTypeCategory[] Categories
        {
            [ComVisible(false)]
            get
            {
                return this.values;
            }

            [ComVisible(false)]
            set
            {
                this.values = value;
            }
        }

        [ComVisible(false)]
        public override string ToString()
        {
            return this.StoreMe();
        }
    }
}
