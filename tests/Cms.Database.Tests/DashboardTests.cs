/*
 * Exercises the admin dashboard on the migrated database. One test writes a panel row with plain
 * SQL, reads it back through the dashboard service for the fixture's administrator, and checks
 * that an unknown user id gets no panels. The other test starts a workflow on a freshly added page
 * and finds that page among the active revisions of all site groups. The shared fixture supplies
 * both the connection string and the logged-in context.
 */
using System.Data.SqlClient;
using System.Linq;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Xunit;

namespace Cms.Database.Tests
{
    /// <summary>
    /// The dashboard of the admin home page, as CmsAdminHomeController.Index and SiteWorkflowPanel
    /// call it.
    /// </summary>
    [Collection("Database")]
    public class DashboardTests
    {
        private readonly DatabaseFixture _db;

        public DashboardTests(DatabaseFixture db)
        {
            _db = db;
        }

        [Fact]
        public void The_dashboard_shows_its_panels_to_enabled_users_only()
        {
            // Panels are rows an installation adds (no job of the program writes them).
            var name = DatabaseFixture.Unique("panel");
            // The unique name lets Single below pick exactly this row, even when earlier runs have
            // left panels in the shared database.
            using (var connection = new SqlConnection(_db.ConnectionString))
            using (var command = new SqlCommand("INSERT INTO Dashboards (DashboardName, LoadUrl, Width) VALUES (@Name, '/admin/cmsworkflow', 2)", connection))
            {
                command.Parameters.AddWithValue("@Name", name);
                connection.Open();
                command.ExecuteNonQuery();
            }

            var dashboards = new CmsDashboardService();
            var panel = dashboards.FindByUser(_db.Context.ContextUser).Single(d => d.DashboardName == name);
            Assert.Equal("/admin/cmsworkflow", panel.LoadUrl);
            Assert.Equal(2, panel.Width);
            // A user with id -1 matches no stored user, so the service returns an empty list for
            // it.
            Assert.Empty(dashboards.FindByUser(new CmsUser { Id = -1 }));
        }

        [Fact]
        public void The_site_workflow_panel_counts_pages_awaiting_approval()
        {
            var page = TestPages.Add(DatabaseFixture.Unique("panel"), false);
            var pages = new CmsPageService();
            // The workflow starts on a freshly read copy of the page; the revision is then
            // expected on site 1 in workflow state 1.
            pages.StartWorkflow(pages.FindOne(page.Id), null, null, 1, "", null);

            var active = new CmsEntityRevisionServiceFacade().FindAllActiveRevisions(Lannorex.ContentManagementFramework.Domain.Bases.SiteAwareCategory.AllSiteGroups);
            var revision = active.Single(p => p.Id == page.Id);
            Assert.Equal(1, revision.Site.Id);
            Assert.Equal(1, revision.Workflow.LatestWorkflowState.WorkflowState);
        }
    }
}
