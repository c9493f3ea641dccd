/*
 * Runs the approval workflow facade for one page through a full cycle and checks, after each step,
 * the transitions it offers and what it stored. Each Step builds and disposes its own facade, so
 * the page's current state passes between steps only through the Storage fake registered in the
 * service locator. FakeContext.Install must run before that registration, because it replaces the
 * locator the registration goes into.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Lannorex.ContentManagementFramework.BizFacade.Workflow;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.SystemFacade.Workflow;
using Lannorex.DomainFramework.Common.Locator;
using Xunit;

namespace Cms.Data.Tests
{
    public class ApprovalWorkflowTests
    {
        /// <summary>
        /// Keeps the state id the workflow saved, as the workflow history would.
        /// </summary>
        private class Storage : ICmsWorkflowStorageService<CmsPage, int>
        {
            public int? StateId;
            public CmsWorkflowState Saved;

            public void Create(CmsPage entity, DateTime? approvalDeadline, DateTime? reviewDeadline) { }
            /// <summary>
            /// Returns the state whose id equals the last saved one, or null when none matches, so
            /// a new facade resumes where the previous one stopped.
            /// </summary>
            public CmsWorkflowState Load(CmsPage entity, IEnumerable<CmsWorkflowState> allWorkflowStates)
            {
                return allWorkflowStates.FirstOrDefault(p => p.StateId == StateId);
            }
            public void Save(CmsPage entity, CmsWorkflowState workflowState)
            {
                StateId = workflowState.StateId;
                Saved = workflowState;
            }
            public void Delete(CmsPage entity) { }
        }

        /// <summary>
        /// A transitionId of 0 or less makes no transition and only reads the transitions the
        /// current state offers.
        /// </summary>
        private static Dictionary<int, string> Step(CmsPage page, int transitionId, int? assignedUserId = null)
        {
            using (var facade = new CmsWorkflowFacade<CmsPage, int>(page))
            {
                if (transitionId > 0)
                {
                    facade.MakeTransition(transitionId, "notes", assignedUserId);
                }
                return facade.GetAvailableTransitions();
            }
        }

        [Fact]
        public void Draft_is_sent_for_approval_then_rejected_to_draft_or_approved_as_final()
        {
            FakeContext.Install(new CmsSite { Id = 1, SiteGroupId = 1 });
            var storage = new Storage();
            DependencyServiceLocator.Current.Register<ICmsWorkflowStorageService<CmsPage, int>>(storage);
            var page = new CmsPage { Id = 3 };

            Assert.Equal(new Dictionary<int, string> { { 1, "Send for approval" } }, Step(page, 0));
            // After transition 1 with user 9 assigned, transitions 2 and 3 are offered; the keys
            // are sorted because the dictionary's order is not part of the check.
            Assert.Equal(new[] { 2, 3 }, Step(page, 1, 9).Keys.OrderBy(p => p));
            Assert.Equal(1, storage.StateId);
            Assert.Equal(9, storage.Saved.UserId);

            // Rejected back to draft, sent again, approved: the approved state is final and ends the workflow.
            Assert.Equal(new[] { 1 }, Step(page, 3).Keys);
            // Transition 3 takes the page back to the draft state, whose id is 0.
            Assert.Equal(0, storage.StateId);
            Step(page, 1, 9);
            // Transition 2 approves the page, and the approved state offers no transitions.
            Assert.Empty(Step(page, 2));
            Assert.Equal(2, storage.StateId);
            Assert.True(storage.Saved.IsFinalState);
            // Any further transition from the final state throws.
            Assert.Throws<NotSupportedException>(() => Step(page, 3));
        }
    }
}
