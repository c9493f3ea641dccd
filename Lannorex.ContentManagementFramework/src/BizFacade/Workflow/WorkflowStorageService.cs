/*
 * Persists an entity's workflow position. Create opens a workflow record and links it through the
 * entity's WorkflowId, and Load rebuilds the current state from the record's latest history entry.
 * Save appends a history entry when the state id changes, and Delete unlinks the entity. Both data
 * services are created in the constructor and used by every call. Load and Save touch storage only
 * when the entity has a WorkflowId and the record is found. Otherwise Load returns null and Save
 * only updates the entity's completed-revision flag.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.SystemFacade.Extensions;
using Lannorex.ContentManagementFramework.SystemFacade.Workflow;
using Lannorex.DomainFramework.BusinessService;
using Lannorex.DomainFramework.Common;

namespace Lannorex.ContentManagementFramework.BizFacade.Workflow
{
    internal class WorkflowStorageService<TEntity, TKey> : ICmsWorkflowStorageService<TEntity,TKey>
        where TEntity : class, IWorkflowEntityObject<TKey>
        where TKey : IComparable<TKey>, IEquatable<TKey>
    {

        private readonly IEntityBusinessService<CmsWorkflow, Guid> _workflowService;
        private readonly IEntityBusinessService<CmsWorkflowHistory, int> _workflowHistoryService;

        public void Create(TEntity entity, DateTime? approvalDeadline, DateTime? reviewDeadline)
        {
            Guard.ArgumentNotNull(entity, "entity");

            // An entity that is already linked keeps its workflow, so a second Create neither
            // starts a new cycle nor changes the deadlines.
            if (!entity.WorkflowId.HasValue)
            {
                var workflow = new CmsWorkflow
                                   {
                                       Cycle = 1,
                                       ApproveDateDeadline = approvalDeadline,
                                       ReviewDateDeadline = reviewDeadline
                                   };
                _workflowService.Add(workflow);
                // The Id is read from the workflow object after Add. The link is set only on the
                // entity in memory, and the entity itself is not saved here.
                entity.WorkflowId = workflow.Id;
            }
        }

        public CmsWorkflowState Load(TEntity entity, IEnumerable<CmsWorkflowState> allWorkflowStates)
        {
            Guard.ArgumentNotNull(entity, "entity");

            // Stays null when any lookup step finds nothing: no WorkflowId, no record, no latest
            // state, or a state id that is missing from allWorkflowStates.
            CmsWorkflowState state = null;
           

            if (entity.WorkflowId.HasValue)
            {
                var workflow = _workflowService.FindOne(entity.WorkflowId.Value);
                if (workflow != null)
                {
                    var workflowState = workflow.LatestWorkflowState;

                    if (workflowState != null)
                    {
                        // The matching object from the caller's collection is changed in place and
                        // returned, so anyone else holding that collection sees the copied user,
                        // group and notes.
                        state = allWorkflowStates.FirstOrDefault(p => p.StateId == workflowState.WorkflowState);
                        if (state != null)
                        {
                            state.UserGroupId = workflowState.UserGroupId;
                            state.UserId = workflowState.UserId;
                            state.Notes = workflowState.Notes;

                            // Type.GetType with throwOnError and ignoreCase both true throws when
                            // the stored type name cannot be resolved, so such a row makes Load
                            // fail instead of returning a state without data.
                            Type dataType = !(String.IsNullOrWhiteSpace(workflowState.WorkflowDataType)) ? Type.GetType(workflowState.WorkflowDataType, true, true) : null;

                            if (dataType != null) 
                            {
                                state.AdditionalInformation = workflowState.WorkflowData.DigUpFromString(dataType);
                            }
                        }
                        
                    }
                }
            }

            return state;
        }

        public void Save(TEntity entity, CmsWorkflowState workflowState)
        {

            Guard.ArgumentNotNull(entity, "entity");
            Guard.ArgumentNotNull(workflowState, "workflowState");

            if (entity.WorkflowId.HasValue)
            {
                var workflow = _workflowService.FindOne(entity.WorkflowId.Value);

                if (workflow != null)
                {
                    var latestWorkflowState = workflow.LatestWorkflowState;

                    // A history row is added only when the state id changes. Example: if the
                    // latest row has state 3, saving state 3 again with new notes writes nothing,
                    // while saving state 4 adds a row.
                    if (latestWorkflowState == null
                        || latestWorkflowState.WorkflowState != workflowState.StateId)
                    {
                        // The type is resolved before the row is built, so an unknown type name
                        // throws here and no history row is added.
                        Type additionlInfType = string.IsNullOrWhiteSpace(workflowState.AdditionalInformationType)
                                                  ? null
                                                  : Type.GetType(workflowState.AdditionalInformationType, true, true);



                        CmsWorkflowHistory workflowHistory = new CmsWorkflowHistory
                                                                 {
                                                                     WorkflowId = entity.WorkflowId.Value,
                                                                     UserGroupId = workflowState.UserGroupId,
                                                                     UserId = workflowState.UserId,
                                                                     WorkflowState = workflowState.StateId,
                                                                     IsLatestState = true,
                                                                     Notes = workflowState.Notes,
                                                                     WorkflowDataType = workflowState.AdditionalInformationType,
                                                                     WorkflowData = additionlInfType != null ? workflowState.AdditionalInformation.StoreMe(additionlInfType) : null
                                                                 };

                        _workflowHistoryService.Add(workflowHistory);

                    }
                }
            }

            // A live revision stays live until another one is approved.
            entity.IsLatestCompletedRevision = workflowState.IsFinalState || entity.IsLatestCompletedRevision == true;

        }

        public void Delete(TEntity entity)
        {
            Guard.ArgumentNotNull(entity, "entity");

            // Only the entity's fields are cleared. The workflow record and its history rows stay
            // in storage.
            entity.WorkflowId = null;
            entity.IsLatestCompletedRevision = false;
        }

        /// <summary>
        /// Each storage service instance creates its own pair of business service facades.
        /// </summary>
        public WorkflowStorageService()
        {
            _workflowService = new BusinessServiceFacade<CmsWorkflow, Guid>();
            _workflowHistoryService = new BusinessServiceFacade<CmsWorkflowHistory, int>();
        }


       
    }


}
