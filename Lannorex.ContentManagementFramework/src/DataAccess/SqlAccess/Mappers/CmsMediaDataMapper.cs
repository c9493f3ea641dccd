/*
 * Turns CmsMedia folder entities into stored-procedure parameters and reads them back from
 * SqlDataReader rows. MapTo picks a per-procedure parameter builder from a static table filled
 * once by the static constructor, and otherwise falls back to a shared base mapper; the save
 * procedure instead uses a hand-built parameter list. MapFrom reads one flat row into a folder.
 * MapFromMulti is called repeatedly with a result-set index and passes a partly built entity from
 * call to call: set 0 creates the folder, set 1 adds its contents, set 2 attaches files to those
 * contents, and set 3 adds subfolders for the select-one procedure.
 */
namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
    using System;
    using System.Collections.Generic;
    using System.Data.SqlClient;
    using System.Linq;

    using Lannorex.ContentManagementFramework.Domain;
    using Lannorex.DomainFramework.Common;
    using Lannorex.DomainFramework.DataAccess;
    using Lannorex.DomainFramework.DataAccess.SqlDatabase;
    using Lannorex.DomainFramework.Domain;

    /// <summary>
    /// Both the parameter table and the base mapper are static, so all instances share them; this
    /// class declares no instance fields of its own.
    /// </summary>
    internal class CmsMediaDataMapper : BaseSqlEntityDataMapper<CmsMedia, int>
    {
        #region Static Fields

        /// <summary>
        /// Mapper that is used by specific sp.
        /// </summary>
        private static readonly Dictionary<string, Func<object, IList<SqlParameter>>> _mappersTo;

        /// <summary>
        /// Based mapper.
        /// </summary>
        private static readonly BaseSqlEntityDataMapper<CmsMedia, int> _based = new BaseSqlEntityDataMapper<CmsMedia, int>(
            new[] { "EntityMetaInformation", "SiteGroup", "Site", "SiteCategory", "TotalMediaContent", "SubFolders" });

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// Initializes static members of the <see cref="CmsMediaDataMapper"/> class.
        /// </summary>
        static CmsMediaDataMapper()
        {
            // Keys use the dictionary's default comparer, which is ordinal and case-sensitive, so
            // a procedure name must match exactly to reach these entries. The table is filled only
            // here and only read afterwards in MapTo.
            _mappersTo = new Dictionary<string, Func<object, IList<SqlParameter>>>();
            // The select entries forward to the base mapper with isForCreate fixed at false,
            // whatever the caller passed.
            _mappersTo.Add("cms_sp_MediaSelectAll", p => _based.MapTo("cms_sp_MediaSelectAll", p, false));
            _mappersTo.Add("cms_sp_MediaSelectOne", p => _based.MapTo("cms_sp_MediaSelectOne", p, false));
            // The add entry always asks the base mapper for create-mode parameters; for example
            // MapTo("cms_sp_MediaAdd", media, false) still ends in _based.MapTo("cms_sp_MediaAdd",
            // media, true).
            _mappersTo.Add("cms_sp_MediaAdd", p => _based.MapTo("cms_sp_MediaAdd", p, true));
            // Save bypasses the base mapper entirely and uses the fixed update list built by
            // CreateMapperForUpdate.
            _mappersTo.Add("cms_sp_MediaSave", CreateMapperForUpdate);
        }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Maps to parameters for the sp.
        /// </summary>
        /// <param name="sp">The sp.</param>
        /// <param name="parameter">The parameter.</param>
        /// <param name="isForCreate">if set to <c>true</c> [is for create].</param>
        /// <returns>
        /// </returns>
        public override IList<SqlParameter> MapTo(string sp, object parameter, bool isForCreate)
        {
            Guard.ArgumentNotEmpty(sp, "sp");
            Guard.ArgumentNotNull(parameter, "parameter");
            // A registered name uses its table entry and ignores isForCreate. Any other name,
            // including a registered one written in different letter case, goes to the base mapper
            // with the caller's flag.
            return _mappersTo.ContainsKey(sp) ? _mappersTo[sp](parameter) : _based.MapTo(sp, parameter, isForCreate);
        }

        /// <summary>
        /// The map_from.
        /// </summary>
        /// <param name="sp">The sp.</param>
        /// <param name="reader">The reader.</param>
        /// <returns>
        /// </returns>
        public override CmsMedia MapFrom(string sp, SqlDataReader reader)
        {
            Guard.ArgumentNotEmpty(sp, "sp");
            Guard.ArgumentNotNull(reader, "reader");
            // Reads one row by column name, so every listed column must be in the result set.
            // Columns read without an IsDBNull check (MediaId, FolderName, CreatedBy, DateCreated,
            // TotalMediaContent, Level) must hold non-null values or the typed getter throws.
            // Nullable columns map DBNull to null rather than to zero. The sp argument is only
            // checked and does not change which columns are read.
            var media = new CmsMedia
                            {
                                Id = reader.GetInt32(reader.GetOrdinal("MediaId")),
                                SiteId = reader.IsDBNull(reader.GetOrdinal("SiteId"))
                                             ? (int?)null
                                             : reader.GetInt32(reader.GetOrdinal("SiteId")),
                                SiteGroupId = reader.IsDBNull(reader.GetOrdinal("SiteGroupId"))
                                                  ? (int?)null
                                                  : reader.GetInt32(reader.GetOrdinal("SiteGroupId")),
                                FolderName = reader.GetString(reader.GetOrdinal("FolderName")),
                                Description = !reader.IsDBNull(reader.GetOrdinal("Description"))
                                                  ? reader.GetString(reader.GetOrdinal("Description"))
                                                  : null,

                                CreatedBy = reader.GetInt32(reader.GetOrdinal("CreatedBy")),
                                DateCreated = reader.GetDateTime(reader.GetOrdinal("DateCreated")),
                                LastUpdatedBy = reader.IsDBNull(reader.GetOrdinal("LastUpdatedBy"))
                                                    ? (int?)null
                                                    : reader.GetInt32(reader.GetOrdinal("LastUpdatedBy")),
                                DateLastUpdated = reader.IsDBNull(reader.GetOrdinal("DateLastUpdated"))
                                                      ? (DateTime?)null
                                                      : reader.GetDateTime(reader.GetOrdinal("DateLastUpdated")),
                                TotalMediaContent = reader.GetInt32(reader.GetOrdinal("TotalMediaContent")),
                                ParentMediaId = reader.IsDBNull(reader.GetOrdinal("ParentMediaId"))
                                                    ? (int?)null
                                                    : reader.GetInt32(reader.GetOrdinal("ParentMediaId")),
                                Level = reader.GetInt32(reader.GetOrdinal("Level"))
                            };

            return media;
        }

        /// <summary>
        /// Multi result set map.
        /// </summary>
        /// <param name="sp">Stored procedure name.</param>
        /// <param name="reader">Sql reader.</param>
        /// <param name="stepEntity">Currently realized partial entity.</param>
        /// <param name="index">Current result set index.</param>
        /// <returns>
        /// Realized partial entity.
        /// </returns>
        public override CmsMedia MapFromMulti(string sp, SqlDataReader reader, CmsMedia stepEntity, int index)
        {
            Guard.ArgumentNotEmpty(sp, "sp");
            Guard.ArgumentNotNull(reader, "reader");
            // Rows are expected in result-set order, with the entity returned by the previous call
            // passed back in as stepEntity. sp matters only for deciding whether a fourth result
            // set is allowed.
            if (index == 0)
            {
                // Set 0 starts a new entity and discards whatever stepEntity held. GetCmsMedia
                // does not read Description, so it is filled here; TotalMediaContent and Level are
                // not read in this path.
                stepEntity = GetCmsMedia(reader);
                stepEntity.Description = !reader.IsDBNull(reader.GetOrdinal("Description"))
                                                  ? reader.GetString(reader.GetOrdinal("Description"))
                                                  : null;
            }
            else if (index == 1)
            {
                // Each row of set 1 becomes one content item of the folder built from set 0, so
                // stepEntity must already be non-null when set 1 arrives.
                var mediaContent = new CmsMediaContent
                                       {
                                           Id = reader.GetInt32(reader.GetOrdinal("MediaContentId")),
                                           MediaId = reader.GetInt32(reader.GetOrdinal("MediaId")),
                                           SiteId = reader.IsDBNull(reader.GetOrdinal("SiteId"))
                                                        ? (int?)null
                                                        : reader.GetInt32(reader.GetOrdinal("SiteId")),
                                           SiteGroupId = reader.IsDBNull(reader.GetOrdinal("SiteGroupId"))
                                                             ? (int?)null
                                                             : reader.GetInt32(reader.GetOrdinal("SiteGroupId")),

                                           MediaContentName = reader.GetString(reader.GetOrdinal("MediaContentName")),
                                           MetaCode = reader.GetString(reader.GetOrdinal("MetaCode")),

                                           Description = !reader.IsDBNull(reader.GetOrdinal("Description"))
                                                             ? reader.GetString(reader.GetOrdinal("Description"))
                                                             : null,
                                           CreatedBy = reader.GetInt32(reader.GetOrdinal("CreatedBy")),
                                           DateCreated = reader.GetDateTime(reader.GetOrdinal("DateCreated")),
                                           LastUpdatedBy = reader.IsDBNull(reader.GetOrdinal("LastUpdatedBy"))
                                                               ? (int?)null
                                                               : reader.GetInt32(reader.GetOrdinal("LastUpdatedBy")),
                                           DateLastUpdated = reader.IsDBNull(reader.GetOrdinal("DateLastUpdated"))
                                                                 ? (DateTime?)null
                                                                 : reader.GetDateTime(
                                                                     reader.GetOrdinal("DateLastUpdated")),
                                       };

                var realMediaContent = mediaContent;

                // The first content starts a one-element array. Each later row copies the existing
                // sequence plus the new item into a new list, so a folder with n contents is
                // rebuilt n-1 times.
                if (stepEntity.MediaContents == null)
                {
                    stepEntity.MediaContents = new[] { realMediaContent };
                }
                else
                {
                    stepEntity.MediaContents = stepEntity.MediaContents.Concat(new[] { realMediaContent }).ToList();
                }
            }
            else if (index == 2)
            {

                // Set 2 rows attach to a content already added from set 1, matched by
                // MediaContentId, so set 1 must be fully read before set 2 starts. A row whose id
                // matches no content is dropped without error.
                var mediaContentId = reader.GetInt32(reader.GetOrdinal("MediaContentId"));

                var mediaContent = stepEntity.MediaContents.FirstOrDefault(p => p.Id == mediaContentId);
                // Поскольку возможно, что произойдет левое объединение (на ум пришел SelectOne), то контент может быть null
                // В этом случае смысла в том, чтоб разбирать в файл - нет, так как он не может быть Null вообще (т.е. .MainFile свойство == null)
                if (mediaContent != null)
                {
                    // Разбираем и добавляем MediaFile
                    var mediaFile = new CmsMediaFile
                    {
                        Id = reader.GetInt32(reader.GetOrdinal("MediaFileId")),
                        IsPrimary = reader.GetBoolean(reader.GetOrdinal("IsPrimary")),
                        LinkedFileName = reader.GetString(reader.GetOrdinal("LinkedFileName")),
                        OriginalFileName = reader.GetString(reader.GetOrdinal("OriginalFileName")),
                        FileSize = reader.GetInt64(reader.GetOrdinal("FileSize")),
                        Height = reader.IsDBNull(reader.GetOrdinal("Height"))
                                     ? (int?)null
                                     : reader.GetInt32(reader.GetOrdinal("Height")),
                        Width = reader.IsDBNull(reader.GetOrdinal("Width"))
                                    ? (int?)null
                                    : reader.GetInt32(reader.GetOrdinal("Width")),
                        
                    };

                    // The mime type is built only when MimeTypeId is non-null. ContentType and
                    // MimeTypeName must then be non-null, and a NULL IsImage becomes false.
                    if (!reader.IsDBNull(reader.GetOrdinal("MimeTypeId")))
                    {
                        //Если есть MimeTypeId, значит также должен быть и MimeType
                        mediaFile.MimeType = new CmsMimeType
                                                 {
                                                     Id = reader.GetInt32(reader.GetOrdinal("MimeTypeId")),
                                                     ContentType = reader.GetString(reader.GetOrdinal("ContentType")),
                                                     MimeTypeName = reader.GetString(reader.GetOrdinal("MimeTypeName")),
                                                     IsImage =
                                                         !reader.IsDBNull(reader.GetOrdinal("IsImage"))
                                                             ? reader.GetBoolean(reader.GetOrdinal("IsImage"))
                                                             : false
                                                 };
                    }

                    // A primary file is set as MainFile and is also appended to LinkedFiles below.
                    // If several rows are primary, the last one read stays as MainFile.
                    if (mediaFile.IsPrimary)
                    {
                        mediaContent.MainFile = mediaFile;
                    }

                    // LinkedFiles grows the same way as MediaContents: a one-element array for the
                    // first file, then a new list for each file added after it.
                    if (mediaContent.LinkedFiles == null)
                    {
                        mediaContent.LinkedFiles = new[] { mediaFile };
                    }
                    else
                    {
                        mediaContent.LinkedFiles = mediaContent.LinkedFiles.Concat(new[] { mediaFile }).ToList();
                    }
                }
            }
            else if (index == 3 && sp.Equals("cms_sp_MediaSelectOne", StringComparison.OrdinalIgnoreCase))
            {
                // This branch is reached only for set 3 of cms_sp_MediaSelectOne, with the name
                // matched ignoring case. Set 3 rows are child folders mapped from the same shared
                // columns as the parent. A NULL TotalMediaContent becomes 0 here, whereas MapFrom
                // requires that column to be non-null.
                var subFolder = GetCmsMedia(reader);
                subFolder.TotalMediaContent = !reader.IsDBNull(reader.GetOrdinal("TotalMediaContent"))
                                  ? reader.GetInt32(reader.GetOrdinal("TotalMediaContent"))
                                  : 0;
                // Subfolders are appended in row order, and the first subfolder starts a new list.
                stepEntity.SubFolders = stepEntity.SubFolders != null
                                            ? stepEntity.SubFolders.Concat(new[] { subFolder }).ToList()
                                            : new[] { subFolder }.ToList();
            }
            else
            {
                // Any index above 3, any negative index, or index 3 for a procedure other than
                // select-one ends mapping with InvalidOperationException; for example, index 3
                // from cms_sp_MediaSelectAll produces a message naming that procedure and the
                // number 3.
                throw new InvalidOperationException(
                    string.Format("Stored procedure {0} can't return more than {1} result", sp, index));
            }

            // For sets 1 to 3 this is the same entity that was passed in, now extended; for set 0
            // it is the newly created one.
            return stepEntity;
        }

        #endregion

        #region Methods

        /// <summary>
        /// The get elementary entity from reader.
        /// </summary>
        /// <param name="reader">The reader.</param>
        /// <returns>
        /// The <see cref="CmsMedia"/>.
        /// </returns>
        private static CmsMedia GetCmsMedia(SqlDataReader reader)
        {
            // Reads the columns shared by the top-level folder and its subfolders. Description,
            // TotalMediaContent and Level are left for callers to fill. MediaId, FolderName,
            // CreatedBy and DateCreated must be non-null.
            var media = new CmsMedia
                            {
                                Id = reader.GetInt32(reader.GetOrdinal("MediaId")),
                                SiteId = reader.IsDBNull(reader.GetOrdinal("SiteId"))
                                             ? (int?)null
                                             : reader.GetInt32(reader.GetOrdinal("SiteId")),
                                ParentMediaId = reader.IsDBNull(reader.GetOrdinal("ParentMediaId"))
                                                    ? (int?)null
                                                    : reader.GetInt32(reader.GetOrdinal("ParentMediaId")),
                                SiteGroupId = reader.IsDBNull(reader.GetOrdinal("SiteGroupId"))
                                                  ? (int?)null
                                                  : reader.GetInt32(reader.GetOrdinal("SiteGroupId")),
                                FolderName = reader.GetString(reader.GetOrdinal("FolderName")),
                                CreatedBy = reader.GetInt32(reader.GetOrdinal("CreatedBy")),
                                DateCreated = reader.GetDateTime(reader.GetOrdinal("DateCreated")),
                                LastUpdatedBy = reader.IsDBNull(reader.GetOrdinal("LastUpdatedBy"))
                                                    ? (int?)null
                                                    : reader.GetInt32(reader.GetOrdinal("LastUpdatedBy")),
                                DateLastUpdated = reader.IsDBNull(reader.GetOrdinal("DateLastUpdated"))
                                                      ? (DateTime?)null
                                                      : reader.GetDateTime(reader.GetOrdinal("DateLastUpdated"))
                            };

            return media;
        }

        /// <summary>
        /// The create mapper for update.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns>
        /// The <see cref="IList{SqlParameter}"/>.
        /// </returns>
        private static IList<SqlParameter> CreateMapperForUpdate(object parameter)
        {
            // A parameter that is not a CmsMedia yields an empty list rather than an exception.
            IList<SqlParameter> result = new List<SqlParameter>();
            var param = parameter as CmsMedia;
            if (param != null)
            {
                // The update list holds eight parameters: the key, the editable fields and the
                // last-update audit columns. CreatedBy and DateCreated are not sent.
                result.Add(new SqlParameter("Id", param.Id));
                // A null nullable value is passed as DBNull.Value, so it is stored as an explicit
                // NULL.
                result.Add(new SqlParameter("SiteGroupId", (object)param.SiteGroupId ?? DBNull.Value));
                result.Add(new SqlParameter("SiteId", (object)param.SiteId ?? DBNull.Value));
                // FolderName is passed as it is, without the DBNull.Value substitution used for
                // the nullable fields.
                result.Add(new SqlParameter("FolderName", param.FolderName));
                result.Add(new SqlParameter("Description", (object)param.Description ?? DBNull.Value));
                result.Add(new SqlParameter("LastUpdatedBy", (object)param.LastUpdatedBy ?? DBNull.Value));
                result.Add(new SqlParameter("DateLastUpdated", (object)param.DateLastUpdated ?? DBNull.Value));
                result.Add(new SqlParameter("ParentMediaId", (object)param.ParentMediaId ?? DBNull.Value));
            }

            return result;
        }

        #endregion
    }
}
