using System.Linq;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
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
            var page = TestPages.Add(DatabaseFixture.Unique("wf"), false);
            Assert.Contains(_pages.FindAllDraftRevisions(), p => p.Id == page.Id);

            // CmsPage.Edit with Workflow: "Send for approval" (transition 1) to the administrator.
            var admin = _db.Context.ContextUser.Id;
            _pages.StartWorkflow(_pages.FindOne(page.Id), null, null, 1, "please check", admin);
            var active = _pages.FindAllActiveRevisions().Single(p => p.Id == page.Id);
            Assert.NotNull(active.WorkflowId);
            Assert.DoesNotContain(_pages.FindAllDraftRevisions(), p => p.Id == page.Id);
            Assert.Equal("please check", active.Workflow.LatestWorkflowState.Notes);
            Assert.Equal(admin, active.Workflow.LatestWorkflowState.UserId);
            // WorkflowNotes: the workflows the page's revisions went through.
            Assert.Equal(new[] { active.WorkflowId.Value }, new CmsWorkflowService().FindAllWorkflowNotes(page).Select(w => w.Id));

            // ReassignForApproval lists the users of a group; the administrator is in every seeded group.
            Assert.Contains(new CmsUserService().GetForUserGroup(1), u => u.Id == admin);

            // WorkflowItem: "Approve" (transition 2) completes the revision.
            _pages.ProcessWorkflow(_pages.GetCurrentRevision(page.Id), "fine", 2);
            Assert.True(_pages.FindOne(page.Id).IsLatestCompletedRevision);
            Assert.Contains(_pages.FindAllApprovedRevisions(), p => p.Id == page.Id);
            Assert.DoesNotContain(_pages.FindAllActiveRevisions(), p => p.Id == page.Id);
        }

        [Fact]
        public void Saved_pages_keep_their_earlier_revisions()
        {
            var page = TestPages.Add(DatabaseFixture.Unique("rev"), true);

            // CmsPage.Edit (MakeNewRevision): the save writes a new revision.
            var latest = _pages.FindOne(page.Id);
            latest.PageTitle = "second";
            _pages.Save(latest);

            // RevisionHistory: every revision, newest first, with its author.
            var revisions = _pages.FindAllRevisions(_pages.FindOne(latest.Id)).ToList();
            Assert.Equal(new[] { latest.Id, page.Id }, revisions.Select(p => p.Id));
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
            annotations.SaveForEntity(page.Id, "Page", new[] { note }, null, new[] { commentId });
            note = annotations.GetForEntity(page.Id, "Page").Single();
            Assert.Equal("changed", note.AnnotationText);
            Assert.Empty(note.Comments ?? new CmsEntityAnnotationComment[0]);
            annotations.SaveForEntity(page.Id, "Page", null, new[] { note.Id });
            Assert.Empty(annotations.GetForEntity(page.Id, "Page"));
        }
    }
}
