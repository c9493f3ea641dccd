/*
 * Walks pages through the publishing workflow with CmsPageService. StartWorkflow sends a revision
 * with a transition number and ProcessWorkflow applies the next transition. The draft, active and
 * approved revision lists show where each page stands. Pages come from TestPages.Add, with
 * completed false for a draft and true for a live page. Other tests cover new revisions on save,
 * discarding a draft from the workflow list, and annotations with their comments and group
 * colours. Where an action needs a service set at request start, the tests use a controller
 * subclass.
 */
using System.Collections.Generic;
using System.Linq;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Controllers;
using Lannorex.ContentManagementFramework.Administration.Models;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
using Lannorex.DomainFramework.BusinessService;
using Xunit;

namespace Cms.Database.Tests
{
    /// <summary>
    /// The publishing workflow of pages, their revisions and annotations, as CmsAdminWorkflowController,
    /// CmsWorkflowController and CmsPageController call them.
    /// </summary>
    [Collection("Database")]
    public class WorkflowTests
    {
        private readonly DatabaseFixture _db;
        private readonly CmsPageService _pages = new CmsPageService();

        public WorkflowTests(DatabaseFixture db)
        {
            _db = db;
        }

        [Fact]
        public void A_page_sent_for_approval_is_listed_with_its_notes_then_approved()
        {
            // Not a completed revision, so the page starts on the draft list.
            var page = TestPages.Add(DatabaseFixture.Unique("wf"), false);
            Assert.Contains(_pages.FindAllDraftRevisions(), p => p.Id == page.Id);

            // CmsPage.Edit with Workflow: "Send for approval" (transition 1) to the administrator.
            var admin = _db.Context.ContextUser.Id;
            // Transition 1 sends the page for approval with the note "please check" and the
            // administrator as the assignee.
            _pages.StartWorkflow(_pages.FindOne(page.Id), null, null, 1, "please check", admin);
            // Starting the workflow moves the page from the draft list to the active list. There
            // it carries a workflow whose latest state holds the note and the assignee.
            var active = _pages.FindAllActiveRevisions().Single(p => p.Id == page.Id);
            Assert.NotNull(active.WorkflowId);
            Assert.DoesNotContain(_pages.FindAllDraftRevisions(), p => p.Id == page.Id);
            Assert.Equal("please check", active.Workflow.LatestWorkflowState.Notes);
            Assert.Equal(admin, active.Workflow.LatestWorkflowState.UserId);
            // WorkflowNotes: the workflows the page's revisions went through.
            Assert.Equal(new[] { active.WorkflowId.Value }, new CmsWorkflowService().FindAllWorkflowNotes(page).Select(w => w.Id));

            // ReassignForApproval, given no group by the editor, lists the users that may approve.
            Assert.Contains(new CmsUserService().GetForUserGroup(null), u => u.Id == admin);

            // WorkflowItem: "Approve" (transition 2) completes the revision.
            _pages.ProcessWorkflow(_pages.GetCurrentRevision(page.Id), "fine", 2);
            // Transition 2 marks the revision completed, puts it on the approved list and takes it
            // off the active one.
            Assert.True(_pages.FindOne(page.Id).IsLatestCompletedRevision);
            Assert.Contains(_pages.FindAllApprovedRevisions(), p => p.Id == page.Id);
            Assert.DoesNotContain(_pages.FindAllActiveRevisions(), p => p.Id == page.Id);
            // The History page's workflow notes: each step with its notes.
            Assert.Equal(new[] { "please check", "fine" }, new CmsWorkflowService().FindAllWorkflowNotes(page).Single().WorkflowHistory.Select(h => h.Notes));
        }

        [Fact]
        public void A_live_page_sent_for_approval_stays_on_the_site()
        {
            var page = TestPages.Add(DatabaseFixture.Unique("live"), true);
            // No assignee and an empty note; the page was already completed and stays so while its
            // workflow runs.
            _pages.StartWorkflow(_pages.FindOne(page.Id), null, null, 1, "", null);
            Assert.True(_pages.FindOne(page.Id).IsLatestCompletedRevision);
        }

        [Fact]
        public void A_rejected_page_is_a_draft_again_and_is_sent_again_from_the_list()
        {
            var page = TestPages.Add(DatabaseFixture.Unique("reject"), false);
            _pages.StartWorkflow(_pages.FindOne(page.Id), null, null, 1, "", null);
            // Transition 3 with the note "not yet" sends the page back to the draft list and off
            // the active list.
            _pages.ProcessWorkflow(_pages.GetCurrentRevision(page.Id), "not yet", 3);
            Assert.Contains(_pages.FindAllDraftRevisions(), p => p.Id == page.Id);
            Assert.DoesNotContain(_pages.FindAllActiveRevisions(), p => p.Id == page.Id);

            // CmsWorkflow.StartWorkflow (the draft list); the active list names its state.
            _pages.StartWorkflow(page.Id, null, null);
            // ActiveWorkflowGrid returns a partial view whose model lists the active workflows;
            // the restarted page shows the status "Assigned".
            var grid = (PartialViewResult)new CmsWorkflowController().ActiveWorkflowGrid();
            Assert.Equal("Assigned", ((IEnumerable<CmsAdminWorkflowActiveModel>)grid.Model).Single(p => p.Id == page.Id).Status);
        }

        [Fact]
        public void Deleting_a_draft_from_the_workflow_list_keeps_the_live_revision()
        {
            var page = TestPages.Add(DatabaseFixture.Unique("discard"), true);
            // CmsPage.Edit with the workflow on: the save is a new revision waiting as a draft.
            var draft = _pages.FindOne(page.Id);
            // Clearing IsPublished and IsLatestCompletedRevision makes the saved revision a draft.
            // Save writes it as a new revision, so draft.Id then differs from page.Id.
            draft.PageTitle = "draft";
            draft.IsPublished = false;
            draft.IsLatestCompletedRevision = false;
            _pages.Save(draft);
            Assert.Contains(_pages.FindAllDraftRevisions(), p => p.Id == draft.Id);

            // CmsWorkflow.MassDelete (Draft items, Delete): the draft goes, the live revision stays and is the latest again.
            new CmsWorkflowController().MassDelete(new[] { new CmsAdminWorkflowDraftModel { Id = draft.Id, EntityType = "Page" } });
            Assert.DoesNotContain(_pages.FindAllDraftRevisions(), p => p.Id == draft.Id);
            // The page URL still resolves to the live revision's Id.
            Assert.Equal(page.Id, _pages.GetPageByUrl(page.PageUrl).Id);
            Assert.Contains(_pages.FindAll(), p => p.Id == page.Id);
            // Revisions come newest first: the draft is marked deleted and is no longer latest,
            // and the live revision is the latest again. Comparing with == true counts a null flag
            // as false.
            var revisions = _pages.FindAllRevisions(_pages.FindOne(page.Id)).ToList();
            Assert.Equal(new[] { true, false }, revisions.Select(p => p.IsDeleted == true));
            Assert.Equal(new[] { false, true }, revisions.Select(p => p.IsLatestRevision == true));
        }

        [Fact]
        public void Annotations_open_for_a_user_in_none_of_the_coloured_groups()
        {
            CmsUserGroup group;
            using (var transaction = new BusinessServiceTransaction<CmsUserGroup>())
            {
                group = new CmsMembershipService().CreateUserGroup(DatabaseFixture.Unique("colour"), false, SiteAwareCategory.Site);
                transaction.Commit();
            }
            // The group gets a colour but no members.
            group.SetMetaValue("UserGroupColor", "#ff8800", true);
            var page = TestPages.Add(DatabaseFixture.Unique("colour"), true);
            // One annotation with no comments, saved as the context user.
            new CmsEntityAnnotationService().SaveForEntity(page.Id, "Page", new[] { new CmsEntityAnnotation { EntityId = page.Id, EntityTypeParameter = "Page", AnnotationText = "x" } });

            // EntityAnnotations returns a partial view whose model holds the notes and the current
            // user's group.
            var model = (CmsAdminAnnotationModel)((PartialViewResult)new PageController().EntityAnnotations(page.Id)).Model;
            // The context user is in no coloured group, so both the note's group and the current
            // group come out as 0.
            Assert.Equal(0, model.Notes.Single().UserGroupId);
            Assert.Equal(0, model.CurrentUserGroupId);
        }

        /// <summary>
        /// The page controller with the membership service its request start gives it.
        /// </summary>
        private class PageController : CmsPageController
        {
            public PageController()
            {
                MembershipService = new CmsMembershipService();
            }
        }

        [Fact]
        public void Saved_pages_keep_their_earlier_revisions()
        {
            var page = TestPages.Add(DatabaseFixture.Unique("rev"), true);

            // CmsPage.Edit (MakeNewRevision): the save writes a new revision.
            var latest = _pages.FindOne(page.Id);
            latest.PageTitle = "second";
            // Save writes a new revision and gives latest a new Id, which the order below shows.
            _pages.Save(latest);

            // RevisionHistory: every revision, newest first, with its author.
            var revisions = _pages.FindAllRevisions(_pages.FindOne(latest.Id)).ToList();
            // Newest first: the saved revision, then the one TestPages.Add created.
            Assert.Equal(new[] { latest.Id, page.Id }, revisions.Select(p => p.Id));
            // Only the newest is the latest revision; a null flag counts as false.
            Assert.Equal(new[] { true, false }, revisions.Select(p => p.IsLatestRevision == true));
            Assert.All(revisions, p => Assert.Equal("admin", p.UserCreatedBy));
        }

        [Fact]
        public void Annotations_with_comments_are_saved_read_and_deleted()
        {
            var page = TestPages.Add(DatabaseFixture.Unique("note"), true);
            var annotations = new CmsEntityAnnotationService();

            // SaveEntityAnnotations: a new note with a comment.
            annotations.SaveForEntity(page.Id, "Page", new[]
            {
                new CmsEntityAnnotation
                {
                    // X and Y are read back below; Z is stored but not checked.
                    EntityId = page.Id, EntityTypeParameter = "Page", AnnotationText = "look here", X = 10, Y = 20, Z = 1,
                    Comments = new[] { new CmsEntityAnnotationComment { CommentText = "agreed" } }
                }
            });
            var note = annotations.GetForEntity(page.Id, "Page").Single();
            Assert.Equal("look here", note.AnnotationText);
            Assert.Equal(new[] { 10, 20 }, new[] { note.X, note.Y });
            Assert.Equal("agreed", note.Comments.Single().CommentText);
            Assert.Equal("admin", note.UserCreatedBy);

            // A second save edits the note and deletes its comment; a third deletes the note.
            var commentId = note.Comments.Single().Id;
            note.AnnotationText = "changed";
            note.Comments = null;
            // The arguments after the entity type are the annotations to save, the annotation ids
            // to delete and the comment ids to delete. This save edits the note and deletes its
            // one comment, which was also cleared on the note.
            annotations.SaveForEntity(page.Id, "Page", new[] { note }, null, new[] { commentId });
            note = annotations.GetForEntity(page.Id, "Page").Single();
            Assert.Equal("changed", note.AnnotationText);
            // A note with no comments may come back with Comments null, hence the empty fallback.
            Assert.Empty(note.Comments ?? new CmsEntityAnnotationComment[0]);
            // With nothing to save, the note's Id in the delete list removes it.
            annotations.SaveForEntity(page.Id, "Page", null, new[] { note.Id });
            Assert.Empty(annotations.GetForEntity(page.Id, "Page"));
        }
    }
}
