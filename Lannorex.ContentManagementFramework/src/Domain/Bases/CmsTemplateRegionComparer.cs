using System;
using System.Collections.Generic;

namespace Lannorex.ContentManagementFramework.Domain.Bases
{
    /// <summary>
    /// Класс для сравнения областей.  
    /// </summary>
    public class CmsTemplateRegionComparer : IEqualityComparer<CmsTemplateRegion>
    {
		/// <summary>
		/// Determines whether the specified objects are equal.
		/// </summary>
		public bool Equals(CmsTemplateRegion x, CmsTemplateRegion y)
        {
			// Regions are compared by Id only. A pair with a null on either side counts as equal,
			// and null hashes to 0.
			return x != null && y != null ? x.Id.Equals(y.Id) : true;
        }

        /// <summary>
        /// Returns a hash code for the specified object.
        /// </summary>
		public int GetHashCode(CmsTemplateRegion obj)
        {
			return obj != null ? obj.Id.GetHashCode() : 0;
        }
    }
}
