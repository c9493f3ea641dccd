/*
 * Maps CmsPageControl objects to stored procedure parameters through the shared base mapper. Two
 * add procedures are sent to a separate static base mapper built with a shorter name list. Every
 * other procedure name falls through to the base MapTo, which uses the longer list passed in by
 * this instance's constructor.
 */
using System;
using System.Collections.Generic;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.DomainFramework.Domain;
using System.Data.SqlClient;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
    class CmsPageControlDataMapper : BaseSqlEntityDataMapper<Lannorex.ContentManagementFramework.Domain.CmsPageControl, int>
    {
        /// <summary>
        /// Shared by every instance; its list holds only "Page" and "TemplateRegion", unlike the
        /// seven names the constructor passes to base.
        /// </summary>
        private static readonly BaseSqlEntityDataMapper<CmsPageControl, int> _based = new BaseSqlEntityDataMapper<CmsPageControl, int>(new List<string> { "Page", "TemplateRegion" });

        /// <summary>
        /// Procedure name to parameter builder; filled once in the static constructor and only read
        /// afterwards.
        /// </summary>
        private static readonly Dictionary<string, Func<object, IList<SqlParameter>>> _mappersTo;
        
        static CmsPageControlDataMapper()
        {
            _mappersTo = new Dictionary<string, Func<object, IList<SqlParameter>>>();
            _mappersTo.Add("cms_sp_PageAddPageControl", (p) => _based.MapTo("cms_sp_PageAddPageControl", p, true));
            // A control added alone (a site's import) keeps its text too.
            _mappersTo.Add("cms_sp_PageControlAdd", (p) => _based.MapTo("cms_sp_PageControlAdd", p, true));
        }

        public CmsPageControlDataMapper() : base(
         new List<string> { 
            "Page", 
            "TemplateRegion", 
            "Module", 
            "EntityMetaInformation", 
            "PageControlContent", 
            "PageControlTypeDescription",
            "CommonPageControlType"
        })
        {
        }

        #region to sql params
        /// <summary>
        /// Looks the procedure up by exact, case-sensitive key; when it is found, the delegate
        /// always passes true for isForCreate, whatever the caller supplied.
        /// </summary>
        public override IList<SqlParameter> MapTo(string sp, object parameter, bool isForCreate)
        {
            Guard.ArgumentNotEmpty(sp, "sp");

            if (_mappersTo.ContainsKey(sp))
            {
                return _mappersTo[sp](parameter);
            }

            // Any procedure without a dictionary entry is mapped by the base with the caller's
            // isForCreate value.
            return base.MapTo(sp, parameter, isForCreate);
        }
        #endregion
    }
}
