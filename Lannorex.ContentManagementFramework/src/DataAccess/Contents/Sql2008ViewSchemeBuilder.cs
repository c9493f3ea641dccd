/*
 * Builds and runs the SQL that drops and recreates one view per content type, so that each content
 * type reads as a flat table. GenerateQuery fills one of two templates, and ChangeForContentType
 * splits the script at GO lines and runs each batch. GetDataEntityName gives the view name that
 * both steps share.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Text.RegularExpressions;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.SystemFacade.Contents;

namespace Lannorex.ContentManagementFramework.DataAccess.Contents
{
    /// <summary>
    /// Содержит методы конструирования описания данных для типа контента на основе представлений.
    /// </summary>
    public class Sql2008ViewSchemeBuilder : IContentSchemeBuilder
    {

        /// <summary>
        /// Matches a whole GO line, case-insensitively, and Multiline lets ^ anchor at every line
        /// start. Splitting on it yields separate batches, because GO is read by SQL tools and not
        /// by the server.
        /// </summary>
        private static readonly Regex sqlGoSplitter =
            new Regex("^[ \\t]*GO[ \\t]*[\\r\\n]*", RegexOptions.Multiline | RegexOptions.IgnoreCase | RegexOptions.Compiled);

        /// <summary>
        /// {0} is the view name, {1} and {2} are the outer and pivoted meta columns, {3} is the
        /// content type id, {4} is the PIVOT IN list, and {5} is the comma before the meta columns.
        /// MIN keeps one value per entity and field.
        /// </summary>
        private const string SqlTemplateWithMeta =
            @"IF  EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'[dbo].[{0}]'))
DROP VIEW [dbo].[{0}]
go
create view [dbo].[{0}]
as
select c.ContentId as Id, c.*, er.IsDeleted, er.IsLatestCompletedRevision, er.IsLatestRevision, er.IsPublished, er.PublishEndDate, er.PublishStartDate, er.WorkflowId{5}{1} from Contents c
left join EntityRevisions er on er.EntityId = c.ContentId and er.EntityTypeParameter = 'Content{3}'
left join (select p.EntityId{5}{2}
from
(select em.EntityId, em.EntityMetaValue, emf.MetaFieldName
from EntityMetaFields emf
inner join EntityMetaFieldLinks eml on emf.EntityMetaFieldId = eml.EntityMetaFieldId
left join EntityMetas em on em.EntityMetaFieldLinkId = eml.EntityMetaFieldLinkId
where eml.EntityTypeParameter = 'Content{3}') as t1
pivot 
(
	min(EntityMetaValue)
	for MetaFieldName in ({4})
) as p
) as metas on metas.EntityId = c.ContentId
where c.ContentTypeId = {3}
go";

        /// <summary>
        /// This template is used when the type has no meta fields: {0} is the view name and {1} is
        /// the content type id.
        /// </summary>
        private const string SqlTemplateWithoutMeta =
            @"IF  EXISTS (SELECT * FROM sys.views WHERE object_id = OBJECT_ID(N'[dbo].[{0}]'))
DROP VIEW [dbo].[{0}]
go
create view [dbo].[{0}]
as
select c.ContentId as Id, c.*, er.IsDeleted, er.IsLatestCompletedRevision, er.IsLatestRevision, er.IsPublished, er.PublishEndDate, er.PublishStartDate, er.WorkflowId from Contents c
left join EntityRevisions er on er.EntityId = c.ContentId and er.EntityTypeParameter = 'Content{1}'
where c.ContentTypeId = {1}
go";

        /// <summary>
        /// The batches run in order, so the drop precedes the create. An exception from any batch
        /// stops the loop and propagates after the connection is closed.
        /// </summary>
        public void ChangeForContentType(int contentTypeId)
        {
            // The trailing go leaves an empty final piece, which the loop below skips.
            string[] sqlCommands = sqlGoSplitter.Split(GenerateQuery(contentTypeId));

            using (var connection = new SqlConnection(CmsDataRepositoryConfiguration.DefineConnectionString(typeof (CmsContent))))
            {
                try
                {
                    connection.Open();

                    foreach (var sqlCommand in sqlCommands)
                    {
                        if (string.IsNullOrEmpty(sqlCommand))
                            continue;

                        using (var cmd = new SqlCommand(sqlCommand, connection))
                        {
                            cmd.ExecuteNonQuery();
                        }
                    }
                }
                finally
                {
                    connection.Close();
                }
            }
        }

        /// <summary>
        /// For example, 12 gives cms_vw_Content12. CmsEntityNameMapper uses this as the table name
        /// for content item types.
        /// </summary>
        public string GetDataEntityName(int contentTypeId)
        {
            return string.Format("cms_vw_Content{0}", contentTypeId);
        }

        internal string GenerateQuery(int contentTypeId)
        {
            var type = new CmsContent {ContentTypeId = contentTypeId};
            // Closing brackets are doubled so each name stays valid inside [ ] quoting. A null
            // MetaFields counts as no fields.
            var metaNames = (from p in type.EntityMetaInformation.MetaFields ?? new List<CmsEntityMetaField>()
                             select (p.MetaFieldName ?? string.Empty).Replace("]", "]]")).ToArray();
            // For example, type 7 with the fields Title and Year yields {1} = metas.[Title],
            // metas.[Year] and {4} = [Title], [Year].
            if (metaNames.Length > 0)
                return string.Format(
                    SqlTemplateWithMeta,
                    GetDataEntityName(contentTypeId),
                    string.Join(", ", from p in metaNames select "metas.["+ p + "]"),
                    string.Join(", ", from p in metaNames select "p.[" + p + "]"),
                    contentTypeId,
                    string.Join(", ", from p in metaNames select ("[" + p + "]")),
                    ", ");
            return string.Format(SqlTemplateWithoutMeta, GetDataEntityName(contentTypeId), contentTypeId);
        }
    }
}
