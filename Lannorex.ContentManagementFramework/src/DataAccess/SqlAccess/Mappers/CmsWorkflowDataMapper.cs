/*
 * Converts between stored procedure calls and CmsWorkflow entities together with their history
 * steps. MapTo uses hand-registered delegates for two procedure names and passes any other name to
 * a static base mapper along with the caller's isForCreate. MapFromMulti builds the workflow from
 * result set 0 and appends one CmsWorkflowHistory per row of result set 1, and the caller passes
 * the returned entity back in on each call. No MapFrom override is declared here.
 */
namespace Lannorex.ContentManagementFramework.DataAccess.SqlAccess.Mappers
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Data.SqlClient;
    using System.Linq;
    using System.Runtime.InteropServices;

    using Lannorex.ContentManagementFramework.Domain;
    using Lannorex.ContentManagementFramework.Domain.Commands.CommandParameters;
    using Lannorex.DomainFramework.Common;
    using Lannorex.DomainFramework.DataAccess.SqlDatabase;

    ///<summary>
    ///A base class for mapping between domain <see cref="CmsWorkflow"/> entity and SQL table.
    ///</summary>
    internal class CmsWorkflowDataMapper : BaseSqlEntityDataMapper<CmsWorkflow, Guid>
    {
        /// <summary>
        /// This base instance is built with the name WorkflowHistory, which is the collection
        /// property that MapFromMulti fills by hand from the second result set. Both the registered
        /// delegates and the MapTo fallback use this one instance.
        /// </summary>
        private static BaseSqlEntityDataMapper<CmsWorkflow, Guid> _based =
            new BaseSqlEntityDataMapper<CmsWorkflow, Guid>(new[] { "WorkflowHistory" });

        private static Dictionary<string, Func<object, IList<SqlParameter>>> _mappersTo =
            new Dictionary<string, Func<object, IList<SqlParameter>>>();

        static CmsWorkflowDataMapper()
        {
            // The add procedure is always mapped with isForCreate true and the select with false,
            // whatever the caller passes for these two names.
            _mappersTo.Add("cms_sp_WorkflowAdd", p => _based.MapTo("cms_sp_WorkflowAdd", p, true));
            _mappersTo.Add("cms_sp_WorkflowSelectOne", p => _based.MapTo("cms_sp_WorkflowSelectOne", p, false));
        }

        ///<summary>
        ///Maps parameters of passed entity to <see cref="IList&lt;SqlParameter&gt;"/> according to mapper description.
        ///</summary>
        ///<param name="sp">Stored procedure.</param>
        ///<param name="parameter">Entity which needs to be mapped.</param>
        ///<param name="isForCreate">Shows if entity is going to be newly created.</param>
        ///<returns><see cref="IList&lt;SqlParameter&gt;"/> collecton of <see cref="SqlParameter"/> according to mapping description.</returns>
        [ComVisible(false)]
        public override IList<SqlParameter> MapTo(string sp, object parameter, bool isForCreate)
        {
            Guard.ArgumentNotEmpty(sp, "sp");
            Guard.ArgumentNotNull(parameter, "parameter");
            // Unlike the user mapper, a name that is not registered does not throw: it falls
            // through to the generic base mapping with the caller's own isForCreate.
            return _mappersTo.ContainsKey(sp)
                       ? _mappersTo[sp].Invoke(parameter)
                       : _based.MapTo(sp, parameter, isForCreate);
        }

        ///<summary>
        ///Maps data reader passed from SQL to business entity by reading all avaiable fields.
        ///</summary>
        ///<param name="sp">Stored procedure.</param>
        ///<param name="reader"> <see cref="SqlDataReader"/> from which Domain entity is going to be restored.</param>
        ///<param name="stepEntity">Step History don&apos;t has id and it will be aggregated to concrete entity what need to be. For SPes with several selects.</param>
        ///<param name="index">This number show the select in SP. Start with 0.</param>
        ///<returns> 
        ///Mapped business entity.
        ///</returns>
        [ComVisible(false)]
        public override CmsWorkflow MapFromMulti(
            string sp, SqlDataReader reader, CmsWorkflow stepEntity, int index)
        {
            Guard.ArgumentNotEmpty(sp, "sp");
            Guard.ArgumentNotNull(reader, "reader");
            // Index 0 always builds a new workflow and discards whatever stepEntity was passed in,
            // so any history collected before it is lost. Every column is found by name, and a
            // NULL in a non-nullable column such as Cycle or CreatedBy throws.
            if (index == 0)
            {
                stepEntity = new CmsWorkflow
                {
                    Id = reader.GetGuid(reader.GetOrdinal("WorkflowId")),
                    Cycle = reader.GetInt32(reader.GetOrdinal("Cycle")),
                    ApproveDateDeadline = reader.IsDBNull(reader.GetOrdinal("ApproveDateDeadline"))
                                              ? (DateTime?)null
                                              : reader.GetDateTime(reader.GetOrdinal("ApproveDateDeadline")),
                    ReviewDateDeadline = reader.IsDBNull(reader.GetOrdinal("ReviewDateDeadline"))
                                             ? (DateTime?)null
                                             : reader.GetDateTime(reader.GetOrdinal("ReviewDateDeadline")),
                    CreatedBy = reader.GetInt32(reader.GetOrdinal("CreatedBy")),
                    DateCreated = reader.GetDateTime(reader.GetOrdinal("DateCreated")),
                    LastUpdatedBy = reader.IsDBNull(reader.GetOrdinal("LastUpdatedBy"))
                                        ? (int?)null
                                        : reader.GetInt32(reader.GetOrdinal("LastUpdatedBy")),
                    DateLastUpdated = reader.IsDBNull(reader.GetOrdinal("DateLastUpdated"))
                                          ? (DateTime?)null
                                          : reader.GetDateTime(reader.GetOrdinal("DateLastUpdated"))
                };
            }
            else if (index == 1)
            {
                // Each row of result set 1 becomes one history step. Its WorkflowId is read from
                // the row and is not checked against the parent's Id.
                var step = new CmsWorkflowHistory
                {
                    Id = reader.GetInt32(reader.GetOrdinal("WorkflowHistoryId")),
                    WorkflowId = reader.GetGuid(reader.GetOrdinal("WorkflowId")),
                    UserGroupId = reader.IsDBNull(reader.GetOrdinal("UserGroupId"))
                                      ? (int?)null
                                      : reader.GetInt32(reader.GetOrdinal("UserGroupId")),
                    UserId = reader.IsDBNull(reader.GetOrdinal("UserId"))
                                 ? (int?)null
                                 : reader.GetInt32(reader.GetOrdinal("UserId")),
                    WorkflowState = reader.GetInt32(reader.GetOrdinal("WorkflowState")),
                    WorkflowData = reader.IsDBNull(reader.GetOrdinal("WorkflowData"))
                                       ? null
                                       : reader.GetString(reader.GetOrdinal("WorkflowData")),
                    WorkflowDataType = reader.IsDBNull(reader.GetOrdinal("WorkflowDataType"))
                                           ? null
                                           : reader.GetString(reader.GetOrdinal("WorkflowDataType")),
                    IsLatestState = reader.GetBoolean(reader.GetOrdinal("IsLatestState")),
                    Notes = reader.IsDBNull(reader.GetOrdinal("Notes"))
                                ? null
                                : reader.GetString(reader.GetOrdinal("Notes")),
                    CreatedBy = reader.GetInt32(reader.GetOrdinal("CreatedBy")),
                    DateCreated = reader.GetDateTime(reader.GetOrdinal("DateCreated")),
                    LastUpdatedBy = reader.IsDBNull(reader.GetOrdinal("LastUpdatedBy"))
                                        ? (int?)null
                                        : reader.GetInt32(reader.GetOrdinal("LastUpdatedBy")),
                    DateLastUpdated = reader.IsDBNull(reader.GetOrdinal("DateLastUpdated"))
                                          ? (DateTime?)null
                                          : reader.GetDateTime(reader.GetOrdinal("DateLastUpdated"))
                };

                // stepEntity is not null-checked here, so callers must pass the entity returned by
                // the index 0 call; a null throws NullReferenceException. The first step is stored
                // as a one-element array, and each later step copies the sequence into a new list.
                stepEntity.WorkflowHistory = stepEntity.WorkflowHistory == null
                                                 ? (IEnumerable<CmsWorkflowHistory>)new[] { step }
                                                 : stepEntity.WorkflowHistory.Concat(new[] { step }).ToList();
            }
            else
            {
                // Any index other than 0 or 1, including a negative one, throws, and the message
                // names the procedure and the index passed in.
                throw new InvalidOperationException(
                    string.Format(
                        "Stored procedure {0} can't return more than {1} result", sp, index));
            }

            return stepEntity;
        }
    }
}
