/*
 * Maps media content records to and from SQL Server stored procedure calls. MapFrom turns one
 * reader row into a CmsMediaContent, adding a main file, its mime type and tag ids when the row
 * carries them. MapTo picks a parameter builder by stored procedure name from a static table
 * filled once in the static constructor, and falls back to the generic base mapping for any other
 * name. The table's entries share one static generic mapper, _based, which skips the navigation
 * members. MapForAddMany packs a batch of contents into one XML string built by CreateContentXml,
 * and MapForSave adds the content's tag ids as XML to the generic parameters.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using Lannorex.DomainFramework.Domain;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
    /// <summary>
    /// Maps CmsMediaContent entities with Int32 keys; it overrides the base mapping only for the
    /// procedure names registered in _mappersTo.
    /// </summary>
    class CmsMediaContentDataMapper : BaseSqlEntityDataMapper<CmsMediaContent, Int32>
    {
        /// <summary>
        /// The listed members are navigation and collection properties the generic mapper must
        /// skip, since they have no single column or parameter.
        /// </summary>
        private static BaseSqlEntityDataMapper<CmsMediaContent, Int32> _based =
            new BaseSqlEntityDataMapper<CmsMediaContent, Int32>(
            new[] { "EntityMetaInformation", "SiteGroup", "Site", "SiteCategory", "Tags", "LinkedFiles", "MainFile", "Media" });

        /// <summary>
        /// Keys are stored procedure names, matched with the default case-sensitive string
        /// comparer, so a name differing only in case falls through to the base mapping. Each
        /// function receives the raw parameter object and returns the list of SQL parameters.
        /// </summary>
        static Dictionary<string, Func<Object, IList<SqlParameter>>> _mappersTo =
            new Dictionary<string, Func<Object, IList<SqlParameter>>>();

        #region Ctor

        static CmsMediaContentDataMapper()
        {
            // SelectAll is mapped with isForCreate false and Add with true, whatever flag the
            // caller passes to MapTo.
            _mappersTo.Add("cms_sp_MediaContentSelectAll", p => _based.MapTo("cms_sp_MediaContentSelectAll", p, false));
            // AddMany and Save never see the caller's isForCreate flag either, since the table's
            // functions take only the parameter.
            _mappersTo.Add("cms_sp_MediaContentAddMany", MapForAddMany);
            _mappersTo.Add("cms_sp_MediaContentAdd", p => _based.MapTo("cms_sp_MediaContentAdd", p, true));
            _mappersTo.Add("cms_sp_MediaContentSave", MapForSave);
        }

        /// <summary>
        /// All mapping state is static, so every instance shares the same table and generic mapper.
        /// </summary>
        public CmsMediaContentDataMapper()
        {
        }

        #endregion

        /// <summary>
        /// Columns are located by name, so column order in the result set does not matter.
        /// MetaCode, MediaContentName, CreatedBy and DateCreated are read without a null check, so
        /// a NULL in any of them makes the typed getter throw.
        /// </summary>
        public override CmsMediaContent MapFrom(string sp, SqlDataReader reader)
        {
            var mappingEntity = new CmsMediaContent
                                    {
                                        Id = reader.GetInt32(reader.GetOrdinal("Id")),
                                        MediaId = reader.GetInt32(reader.GetOrdinal("MediaId")),
                                        MetaCode = reader.GetString(reader.GetOrdinal("MetaCode")),
                                        Description = (reader.IsDBNull(reader.GetOrdinal("Description")))
                                                          ? null
                                                          : reader.GetString(reader.GetOrdinal("Description")),
                                        MediaContentName = reader.GetString(reader.GetOrdinal("MediaContentName")),
                                        SiteId = reader.IsDBNull(reader.GetOrdinal("SiteId"))
                                                     ? (Int32?)null
                                                     : reader.GetInt32(reader.GetOrdinal("SiteId")),
                                        SiteGroupId = reader.IsDBNull(reader.GetOrdinal("SiteGroupId"))
                                                          ? (Int32?)null
                                                          : reader.GetInt32(reader.GetOrdinal("SiteGroupId")),
                                        CreatedBy = reader.GetInt32(reader.GetOrdinal("CreatedBy")),
                                        DateCreated = reader.GetDateTime(reader.GetOrdinal("DateCreated")),
                                        LastUpdatedBy = reader.IsDBNull(reader.GetOrdinal("LastUpdatedBy"))
                                                            ? (Int32?)null
                                                            : reader.GetInt32(reader.GetOrdinal("LastUpdatedBy")),
                                        DateLastUpdated = reader.IsDBNull(reader.GetOrdinal("DateLastUpdated"))
                                                              ? (DateTime?)null
                                                              : reader.GetDateTime(reader.GetOrdinal("DateLastUpdated"))
                                    };

            // MainFile and all its fields are read only when the joined file row exists; a NULL
            // MainFile_Id leaves MainFile null.
            if (!Convert.IsDBNull(reader["MainFile_Id"]))
            {
                // Once MainFile_Id is present, IsPrimary, LinkedFileName, OriginalFileName and
                // FileSize are also read with no null check, and FileSize must be a 64-bit column
                // for GetInt64.
                mappingEntity.MainFile = new CmsMediaFile
                                             {
                                                 Id = reader.GetInt32(reader.GetOrdinal("MainFile_Id")),
                                                 IsPrimary =
                                                     reader.GetBoolean(
                                                         reader.GetOrdinal("MainFile_IsPrimary")),
                                                 LinkedFileName =
                                                     reader.GetString(
                                                         reader.GetOrdinal("MainFile_LinkedFileName")),
                                                 OriginalFileName =
                                                     reader.GetString(
                                                         reader.GetOrdinal(
                                                             "MainFile_OriginalFileName")),
                                                 FileSize = reader.GetInt64(reader.GetOrdinal("MainFile_FileSize")),
                                                 Height = reader.IsDBNull(reader.GetOrdinal("MainFile_Height"))
                                                              ? default(Int32?)
                                                              : reader.GetInt32(reader.GetOrdinal("MainFile_Height")),
                                                 Width = reader.IsDBNull(reader.GetOrdinal("MainFile_Width"))
                                                              ? default(Int32?)
                                                              : reader.GetInt32(reader.GetOrdinal("MainFile_Width")),
                                                 MimeTypeId =
                                                     reader.IsDBNull(
                                                         reader.GetOrdinal("MainFile_MimeTypeId"))
                                                         ? default(Int32?)
                                                         : reader.GetInt32(
                                                             reader.GetOrdinal("MainFile_MimeTypeId"))
                                             };

                // The mime type object is built only when the file has a mime type id; a NULL
                // IsImage column reads as false.
                if (!Convert.IsDBNull(reader["MainFile_MimeTypeId"]))
                {
                    // The mime type name and content type are read without null checks, so they
                    // must be non-NULL whenever the mime type id is set.
                    mappingEntity.MainFile.MimeType = new CmsMimeType
                                                          {
                                                              Id =
                                                                  reader.GetInt32(
                                                                      reader.GetOrdinal(
                                                                          "MainFile_MimeTypeId")),
                                                              MimeTypeName =
                                                                  reader.GetString(
                                                                      reader.GetOrdinal(
                                                                          "MainFile_MimeType_MimeTypeName")),
                                                              IsImage = !reader.IsDBNull(reader.GetOrdinal("MainFile_MimeType_IsImage")) && reader.GetBoolean(
                                                                          reader.GetOrdinal(
                                                                              "MainFile_MimeType_IsImage")),
                                                              ContentType =
                                                                  reader.GetString(
                                                                      reader.GetOrdinal(
                                                                          "MainFile_MimeType_ContentType"))
                                                          };
                }
                // BlockFromSearchEngines is read only inside the file branch, so a row without a
                // main file keeps the default value.
                if(!Convert.IsDBNull(reader["BlockFromSearchEngines"]))
                {
                    mappingEntity.BlockFromSearchEngines = reader.GetBoolean(reader.GetOrdinal("BlockFromSearchEngines"));
                }
            }

            // Only the select of one content returns its tag ids, as ",1,3".
            if (sp == "cms_sp_MediaContentSelectOne" && !reader.IsDBNull(reader.GetOrdinal("Tags")))
            {
                // Tracing ",1,3": splitting on commas gives "", "1" and "3", RemoveEmptyEntries
                // drops the empty one, and int.Parse yields the list 1, 3. Because the name test
                // comes first, other procedures never look up a Tags column and need not return
                // one.
                mappingEntity.Tags = reader.GetString(reader.GetOrdinal("Tags")).Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Select(int.Parse).ToList();
            }

            return mappingEntity;
        }

        public override IList<SqlParameter> MapTo(string sp, object parameter, Boolean isForCreate)
        {
            Guard.ArgumentNotEmpty(sp, "sp");
            // A null parameter fails here, before any mapper is chosen.
            Guard.ArgumentNotNull(parameter, "parameter");

            // Registered names ignore isForCreate and use their own fixed flag; only unregistered
            // names pass the caller's flag on to the base mapping.
            return
                _mappersTo.ContainsKey(sp)
                    ? _mappersTo[sp].Invoke(parameter)
                    : base.MapTo(sp, parameter, isForCreate);
        }

        #region From collection methods

        /// <summary>
        /// One call adds many contents at once by sending them as a single XML parameter; a
        /// parameter of another type yields an empty list.
        /// </summary>
        public static IList<SqlParameter> MapForAddMany(Object parameter)
        {
            // Repeated here because the method is public and can be called directly, not only
            // through MapTo.
            Guard.ArgumentNotNull(parameter, "parameter");

            IList<SqlParameter> parameters = new List<SqlParameter>();

            // The as cast gives null rather than throwing for any other type, which leads to the
            // empty list described above.
            var param = parameter as CmsMediaContentCreateCommandParameter;

            if (param != null)
            {
                parameters.Add(new SqlParameter("MediaId", param.MediaId));
                // The whole batch travels as one XML string in this single parameter.
                parameters.Add(new SqlParameter("ContentXml", CreateContentXml(param.MediaContents)));
                parameters.Add(new SqlParameter("CreatedBy", param.CreatedBy));
                parameters.Add(new SqlParameter("DateCreated", param.DateCreated));
            }

            return parameters;
        }

        /// <summary>
        /// The save sends the content's tag ids as a MediaTags element like the one of
        /// CreateContentXml; null Tags leave the content's tags as they are.
        /// </summary>
        public static IList<SqlParameter> MapForSave(Object parameter)
        {
            // The generic mapping runs first, always with isForCreate false, and the Tags
            // parameter is appended to the list it returns.
            var parameters = _based.MapTo("cms_sp_MediaContentSave", parameter, false);
            // Unlike MapForAddMany, this direct cast throws for a parameter that is not a
            // CmsMediaContent.
            var tags = ((CmsMediaContent)parameter).Tags;
            // For tags 1 and 3 this yields
            // <MediaTags><MediaTag><MediaTagId>1</MediaTagId></MediaTag><MediaTag><MediaTagId>3</MediaTagId></MediaTag></MediaTags>;
            // an empty list gives <MediaTags></MediaTags>, which is still sent as text rather than
            // DBNull.
            parameters.Add(new SqlParameter("Tags", tags != null ? "<MediaTags>" + string.Concat(tags.Select(t => "<MediaTag><MediaTagId>" + t + "</MediaTagId></MediaTag>")) + "</MediaTags>" : (object)DBNull.Value));
            return parameters;
        }

        /// <summary>
        /// Builds one MediaContent element per item, each with exactly one MediaFile marked primary
        /// and its tag ids; a null Tags list still writes an empty MediaTags element.
        /// </summary>
        private static string CreateContentXml(IEnumerable<CmsAdminMediaContent> mediaContent)
        {
            // Assigned only inside the using block after the document is complete.
            var xml = String.Empty;

            // The reader shares the writer's stream, so the text is read back only after Flush and
            // a rewind to position 0.
            using (var mStream = new MemoryStream())
            using (var writer = new XmlTextWriter(mStream, Encoding.Unicode))
            using (var sr = new StreamReader(writer.BaseStream, Encoding.Unicode))
            {
                // With Encoding.Unicode the XML declaration names the encoding as utf-16.
                writer.WriteStartDocument();
                // The single root element that wraps every MediaContent in the batch.
                writer.WriteStartElement("MediaContents");

                // A null sequence throws here; an empty one gives an empty MediaContents root.
                foreach (var content in mediaContent)
                {
                    // Each content's children are written in a fixed order: name, description,
                    // meta code, search engine flag, files, then tags.
                    writer.WriteStartElement("MediaContent");

                    writer.WriteStartElement("MediaContentName");
                    // The writer escapes characters such as < and & in string values, so names and
                    // descriptions can hold them.
                    writer.WriteValue(content.Name);
                    writer.WriteEndElement();

                    writer.WriteStartElement("Description");
                    writer.WriteValue(content.Description);
                    writer.WriteEndElement();

                    writer.WriteStartElement("MetaCode");
                    writer.WriteValue(content.MetaCode);
                    writer.WriteEndElement();

                    writer.WriteStartElement("BlockFromSearchEngines");
                    // A Boolean is written in XML form as true or false in lower case.
                    writer.WriteValue(content.BlockFromSearchEngines);
                    writer.WriteEndElement();

                    // MediaFiles always holds exactly one MediaFile for the content's single file.
                    writer.WriteStartElement("MediaFiles");

                    writer.WriteStartElement("MediaFile");

                    writer.WriteStartElement("MediaFileId");
                    // FileId of the admin content becomes the MediaFileId of its one file.
                    writer.WriteValue(content.FileId);
                    writer.WriteEndElement();

                    writer.WriteStartElement("IsPrimary");
                    // Every file sent here is marked primary, since each content gets only its
                    // single file.
                    writer.WriteValue(true);
                    writer.WriteEndElement();

                    // Closes MediaFile.
                    writer.WriteEndElement();

                    // Closes MediaFiles, so MediaTags follows as a sibling inside MediaContent.
                    writer.WriteEndElement();

                    writer.WriteStartElement("MediaTags");

                    if (content.Tags != null)
                    {
                        foreach (var tagId in content.Tags)
                        {
                            writer.WriteStartElement("MediaTag");
                            writer.WriteStartElement("MediaTagId");
                            writer.WriteValue(tagId);
                            writer.WriteEndElement();
                            writer.WriteEndElement();
                        }
                    }

                    // Closes MediaTags, written even when it has no children.
                    writer.WriteEndElement();

                    // Closes MediaContent before the next item starts.
                    writer.WriteEndElement();
                }

                // Closes the MediaContents root opened before the loop.
                writer.WriteEndElement();
                writer.WriteEndDocument();
                // Flush moves the writer's buffered output into the memory stream; without it the
                // reader could see only part of the document.
                writer.Flush();
                // Without the rewind, ReadToEnd would start at the end of the stream and return an
                // empty string.
                mStream.Position = 0;
                // The result reads like
                // <MediaContents><MediaContent><MediaContentName>…</MediaContentName>…</MediaContent></MediaContents>,
                // preceded by the XML declaration.
                xml = sr.ReadToEnd();
            }

            // The @ prefix only marks a verbatim identifier, so this returns the xml variable
            // unchanged.
            return @xml;
        }

        #endregion
    }
}
