/*
 * Maps media file entities to stored-procedure parameters and back from SqlDataReader rows. MapTo
 * looks in a static table of per-procedure builders, filled once in the static constructor, and
 * otherwise falls through to a shared base mapper built with a fixed list of names. MapFrom reads
 * one row into a file. It reads the search-engine flag only for the select-one procedure and
 * builds a nested mime type only when the row carries a mime type id.
 */
namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;

    using Lannorex.ContentManagementFramework.Domain;
    using Lannorex.DomainFramework.Common;
    using Lannorex.DomainFramework.DataAccess;
    using Lannorex.DomainFramework.DataAccess.SqlDatabase;

    internal class CmsMediaFileDataMapper : BaseSqlEntityDataMapper<CmsMediaFile, int>
    {
        #region Static Fields

        /// <summary>
        /// Mapper that is used by specific sp.
        /// </summary>
        private static readonly Dictionary<string, Func<object, IList<SqlParameter>>> _mappersTo;

        /// <summary>
        /// Based mapper.
        /// </summary>
        private static readonly BaseSqlEntityDataMapper<CmsMediaFile, int> _based =
            new BaseSqlEntityDataMapper<CmsMediaFile, int>(
                new[]
                    {
                        "EntityMetaInformation", "SiteGroup", "Site", "SiteCategory", "MimeType", "IsPrimary",
                        "BlockFromSearchEngines"
                    });

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes static members of the <see cref="CmsMediaFileDataMapper"/> class.
        /// </summary>
        static CmsMediaFileDataMapper()
        {
            // Only the select-one and add procedures are registered, with isForCreate fixed at
            // false for select-one and true for add. Lookups are ordinal and case-sensitive.
            _mappersTo = new Dictionary<string, Func<object, IList<SqlParameter>>>();
            _mappersTo.Add("cms_sp_MediaFileSelectOne", p => _based.MapTo("cms_sp_MediaFileSelectOne", p, false));
            _mappersTo.Add("cms_sp_MediaFileAdd", p => _based.MapTo("cms_sp_MediaFileAdd", p, true));
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Maps to parameters.
        /// </summary>
        /// <param name="sp">The sp name.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="isForCreate">if set to <c>true</c> [is for create].</param>
        /// <returns>The sql parameters.</returns>
        public override IList<SqlParameter> MapTo(string sp, object parameter, bool isForCreate)
        {
            Guard.ArgumentNotEmpty(sp, "sp");
            Guard.ArgumentNotNull(parameter, "parameter");
            // Unregistered names, or registered ones in different letter case, reach the base
            // mapper with the caller's isForCreate flag; the registered entries ignore that flag.
            return _mappersTo.ContainsKey(sp) ? _mappersTo[sp](parameter) : _based.MapTo(sp, parameter, isForCreate);
        }

        /// <summary>
        /// Maps from datareader to entity.
        /// </summary>
        /// <param name="sp">The sp name.</param>
        /// <param name="reader">The reader.</param>
        /// <returns>The mapped entity.</returns>
        public override CmsMediaFile MapFrom(string sp, SqlDataReader reader)
        {
            Guard.ArgumentNotEmpty(sp, "sp");
            Guard.ArgumentNotNull(reader, "reader");
            // Every listed column must be present in the result. MediaFileId, OriginalFileName,
            // LinkedFileName, FileSize, CreatedBy and DateCreated must be non-null, and FileSize
            // is read as a 64-bit value. The column set is the same for every procedure, apart
            // from the select-one flag below.
            var mediaFile = new CmsMediaFile
                                {
                                    Id = reader.GetInt32(reader.GetOrdinal("MediaFileId")),
                                    SiteId = reader.IsDBNull(reader.GetOrdinal("SiteId"))
                                                 ? (int?)null
                                                 : reader.GetInt32(reader.GetOrdinal("SiteId")),
                                    SiteGroupId = reader.IsDBNull(reader.GetOrdinal("SiteGroupId"))
                                                      ? (int?)null
                                                      : reader.GetInt32(reader.GetOrdinal("SiteGroupId")),
                                    MimeTypeId = reader.IsDBNull(reader.GetOrdinal("MimeTypeId"))
                                                     ? (int?)null
                                                     : reader.GetInt32(reader.GetOrdinal("MimeTypeId")),
                                    OriginalFileName = reader.GetString(reader.GetOrdinal("OriginalFileName")),
                                    LinkedFileName = reader.GetString(reader.GetOrdinal("LinkedFileName")),
                                    FileSize = reader.GetInt64(reader.GetOrdinal("FileSize")),

                                    Height = reader.IsDBNull(reader.GetOrdinal("Height"))
                                                 ? (int?)null
                                                 : reader.GetInt32(reader.GetOrdinal("Height")),

                                    Width = reader.IsDBNull(reader.GetOrdinal("Width"))
                                                ? (int?)null
                                                : reader.GetInt32(reader.GetOrdinal("Width")),

                                    CreatedBy = reader.GetInt32(reader.GetOrdinal("CreatedBy")),
                                    DateCreated = reader.GetDateTime(reader.GetOrdinal("DateCreated")),
                                    LastUpdatedBy = reader.IsDBNull(reader.GetOrdinal("LastUpdatedBy"))
                                                        ? (int?)null
                                                        : reader.GetInt32(reader.GetOrdinal("LastUpdatedBy")),
                                    DateLastUpdated = reader.IsDBNull(reader.GetOrdinal("DateLastUpdated"))
                                                          ? (DateTime?)null
                                                          : reader.GetDateTime(reader.GetOrdinal("DateLastUpdated"))
                                };

            // Only the exact, case-sensitive name cms_sp_MediaFileSelectOne reads
            // BlockFromSearchEngines, so only that procedure's result needs the column; for other
            // procedures the property is not set here.
            if (sp == "cms_sp_MediaFileSelectOne")
            {
            mediaFile.BlockFromSearchEngines = reader.GetBoolean(reader.GetOrdinal("BlockFromSearchEngines"));
            }

            // The nested mime type comes from the same row and reads MimeTypeId again. ContentType
            // and MimeTypeName must then be present and non-null, and a NULL IsImage becomes
            // false. A row with a NULL MimeTypeId gets no MimeType object at all.
            if (mediaFile.MimeTypeId != null)
            {
                //Если есть MimeTypeId, значит также должен быть и MimeType
                mediaFile.MimeType = new CmsMimeType
                                         {
                                             Id = reader.GetInt32(reader.GetOrdinal("MimeTypeId")),
                                             ContentType = reader.GetString(reader.GetOrdinal("ContentType")),
                                             MimeTypeName = reader.GetString(reader.GetOrdinal("MimeTypeName")),
                                             IsImage = !reader.IsDBNull(reader.GetOrdinal("IsImage")) ? reader.GetBoolean(reader.GetOrdinal("IsImage")) : false
                                         };
            }

            // The returned file carries MimeTypeId and, when that id is set, the matching MimeType
            // object built from the same row.
            return mediaFile;
        }

        #endregion
    }
}
