/*
 * Builds the SQL parameters for content procedures by handing every call to a shared helper
 * mapper, since the custom-mapper table is left empty. For the content save procedure it marks the
 * @Id parameter as InputOutput, so the procedure can write an id back into it.
 */
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
    using System;

    public class CmsContentDataMapper : BaseSqlEntityDataMapper<CmsContent, int>
    {
        #region BasedMapper
        /// <summary>
        /// Shared by all instances. Because _mappersTo stays empty, every MapTo call reaches this
        /// helper rather than base.MapTo.
        /// </summary>
        private static readonly BaseSqlEntityDataMapper<CmsContent, int> _based = new BaseSqlEntityDataMapper<CmsContent, int>(new List<string> {
            "ContentType",
            "SystemLanguage",
            "SiteGroup",
            "Site",
            "SiteCategory",
            "EntityMetaInformation"
        });

        #endregion

        private static readonly Dictionary<string, Func<object, IList<SqlParameter>>> _mappersTo;

        static CmsContentDataMapper()
        {
            _mappersTo = new Dictionary<string, Func<object, IList<SqlParameter>>>();
        }

        public override IList<SqlParameter> MapTo(string sp, object parameter, bool isForCreate)
        {
            Guard.ArgumentNotEmpty(sp, "sp");
            Guard.ArgumentNotNull(parameter, "parameter");

            // With an empty table, ContainsKey is false for every procedure name, so this always
            // takes the _based branch.
            var @params = _mappersTo.ContainsKey(sp) ? _mappersTo[sp](parameter) : _based.MapTo(sp, parameter, isForCreate);

            if (sp == "cms_sp_Content_Save")
            {
                var prm = @params.FirstOrDefault(p => p.ParameterName == "@Id");

                if (prm != null)
                {
                    // Under ADO.NET, InputOutput sends the current Id in and exposes the value the
                    // procedure assigns once the command runs. If no @Id parameter exists, the
                    // list is returned unchanged.
                    prm.Direction = ParameterDirection.InputOutput;
                }
            }

            return @params;
        }
    }
}
