/*
 * Builds one annotation container from a reader that returns several result sets. The caller
 * invokes this once per row, passing the zero-based result-set index and the container returned by
 * the previous call. Rows in set 0 become annotations. Rows in set 1 become comments, and rows in
 * set 2 become user groups; both are attached to the annotation whose Id matches the row's
 * AnnotationId. Sets must arrive in the order 0, 1, 2, because sets 1 and 2 look up annotations
 * that set 0 created. A row whose AnnotationId matches no annotation is read and then dropped.
 */
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.DomainFramework.Common;
using Lannorex.DomainFramework.DataAccess.SqlDatabase;
using System;
using System.Data.SqlClient;
using System.Linq;

namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
    public class CmsEntityAnnotationContainerDataMapper : BaseSqlEntityDataMapper<CmsEntityAnnotationContainer, int>
    {
        public override CmsEntityAnnotationContainer MapFromMulti(string sp, SqlDataReader reader, CmsEntityAnnotationContainer stepEntity, int index)
        {
            Guard.ArgumentNotEmpty(sp, "sp");
            Guard.ArgumentNotNull(reader, "reader");

            // A null stepEntity starts a new container. Passing the returned container back in
            // lets rows accumulate across calls.
            if (stepEntity == null) stepEntity = new CmsEntityAnnotationContainer();

            switch (index)
            {
#region 0
                // Nullable columns go through IsDBNull and become null. Other columns are read
                // directly, and a NULL in one of them makes the typed getter throw.
                case 0:
                {
                    // [CmsEntityAnnotation]
                    var annotation = new CmsEntityAnnotation()
                    {
                        Id = reader.GetInt32(reader.GetOrdinal("AnnotationId")),
                        EntityId = reader.GetInt32(reader.GetOrdinal("EntityId")),
                        EntityTypeParameter = reader.GetString(reader.GetOrdinal("EntityTypeParameter")),
                        AnnotationText = !reader.IsDBNull(reader.GetOrdinal("AnnotationText")) ? reader.GetString(reader.GetOrdinal("AnnotationText")) : null,
                        X = reader.GetInt32(reader.GetOrdinal("X")),
                        Y = reader.GetInt32(reader.GetOrdinal("Y")),
                        Z = reader.GetInt32(reader.GetOrdinal("Z")),
                        IsMinimized = reader.GetBoolean(reader.GetOrdinal("IsMinimized")),
                        CreatedBy = reader.GetInt32(reader.GetOrdinal("CreatedBy")),
                        DateCreated = reader.GetDateTime(reader.GetOrdinal("DateCreated")),
                        LastUpdatedBy = !reader.IsDBNull(reader.GetOrdinal("LastUpdatedBy")) ? (int?)reader.GetInt32(reader.GetOrdinal("LastUpdatedBy")) : null,
                        DateLastUpdated = !reader.IsDBNull(reader.GetOrdinal("DateLastUpdated")) ? (DateTime?)reader.GetDateTime(reader.GetOrdinal("DateLastUpdated")) : null,
                        UserCreatedBy = !reader.IsDBNull(reader.GetOrdinal("UserCreatedBy")) ? reader.GetString(reader.GetOrdinal("UserCreatedBy")) : null
                    };

                    // Concat plus ToArray copies the whole array for every row and keeps reader
                    // order. For example, three rows give arrays of length 1, then 2, then 3.
                    stepEntity.Annotations = stepEntity.Annotations != null ? stepEntity.Annotations.Concat(new[] { annotation }).ToArray() : new[] { annotation };

                    break;
                }
#endregion
#region 1
                case 1:
                {
                    // [CmsEntityAnnotationComments]
                    var annotationId = reader.GetInt32(reader.GetOrdinal("AnnotationId"));
                    // Assumes set 0 has already filled Annotations. If two annotations share an
                    // Id, FirstOrDefault picks the first one.
                    var annotation = stepEntity.Annotations.FirstOrDefault(p => p.Id == annotationId);
                    
                    if (annotation != null)
                    {
                        var annotationComment = new CmsEntityAnnotationComment() {
                            Id = reader.GetInt32(reader.GetOrdinal("AnnotationCommentId")),
                            Annotation = annotation,
                            CommentText = !reader.IsDBNull(reader.GetOrdinal("CommentText")) ? reader.GetString(reader.GetOrdinal("CommentText")) : null,
                            OrderIndex = reader.GetInt32(reader.GetOrdinal("OrderIndex")),
                            CreatedBy = reader.GetInt32(reader.GetOrdinal("CreatedBy")),
                            DateCreated = reader.GetDateTime(reader.GetOrdinal("DateCreated")),
                            LastUpdatedBy = !reader.IsDBNull(reader.GetOrdinal("LastUpdatedBy")) ? (int?)reader.GetInt32(reader.GetOrdinal("LastUpdatedBy")) : null,
                            DateLastUpdated = !reader.IsDBNull(reader.GetOrdinal("DateLastUpdated")) ? (DateTime?)reader.GetDateTime(reader.GetOrdinal("DateLastUpdated")) : null,
                            UserCreatedBy = !reader.IsDBNull(reader.GetOrdinal("UserCreatedBy")) ? reader.GetString(reader.GetOrdinal("UserCreatedBy")) : null,
                        };

                        annotation.Comments = annotation.Comments != null ? annotation.Comments.Concat(new[] { annotationComment }).ToArray() : new[] { annotationComment };
                    }
                    break;
                }
#endregion
#region 2
                case 2:
                {
                    // [CmsEntityAnnotationUserGroups]
                    var annotationId = reader.GetInt32(reader.GetOrdinal("AnnotationId"));
                    // All group columns are read before the annotation lookup, so even a row that
                    // is later dropped must have valid non-null values.
                    var userGroup = new CmsUserGroup()
                    {
                        Id = reader.GetInt32(reader.GetOrdinal("UserGroupId")),
                        SiteId = !reader.IsDBNull(reader.GetOrdinal("SiteId")) ? (int?)reader.GetInt32(reader.GetOrdinal("SiteId")) : null,
                        SiteGroupId = !reader.IsDBNull(reader.GetOrdinal("SiteGroupId")) ? (int?)reader.GetInt32(reader.GetOrdinal("SiteGroupId")) : null,
                        GroupName = reader.GetString(reader.GetOrdinal("GroupName")),
                        IsEnabled = reader.GetBoolean(reader.GetOrdinal("IsEnabled")),
                        IsSystem = reader.GetBoolean(reader.GetOrdinal("IsSystem")),
                        CreatedBy = reader.GetInt32(reader.GetOrdinal("CreatedBy")),
                        DateCreated = reader.GetDateTime(reader.GetOrdinal("DateCreated")),
                        LastUpdatedBy = !reader.IsDBNull(reader.GetOrdinal("LastUpdatedBy")) ? (int?)reader.GetInt32(reader.GetOrdinal("LastUpdatedBy")) : null,
                        DateLastUpdated = !reader.IsDBNull(reader.GetOrdinal("DateLastUpdated")) ? (DateTime?)reader.GetDateTime(reader.GetOrdinal("DateLastUpdated")) : null,
                    };

                    // Unlike set 1, SingleOrDefault throws InvalidOperationException when two
                    // annotations share the same Id.
                    var annotation = stepEntity.Annotations.SingleOrDefault(e => e.Id == annotationId);

                    if (annotation != null)
                    {
                        annotation.UserGroups = annotation.UserGroups != null ? annotation.UserGroups.Concat(new[] { userGroup }).ToArray() : new[] { userGroup };                        
                    }

                    break;
                }
#endregion
#region default
                default:
                {
                    // Any index above 2 means the reader returned more result sets than this
                    // mapper handles.
                    throw new InvalidOperationException(string.Format("Stored procedure {0} can't return more than {1} result", sp, index));
                }
#endregion
            }

            // The caller passes this container back as stepEntity for the next row.
            return stepEntity;
        }
    }
}
