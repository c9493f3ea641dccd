/*
 * Checks the seeded administrator through the membership service: the initial password and the
 * administration group succeed, while another password or an unknown login name fails. Taking the
 * fixture ensures the database is migrated first.
 */
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
using Xunit;

namespace Cms.Database.Tests
{
    [Collection("Database")]
    public class LogonTests
    {
        public LogonTests(DatabaseFixture db)
        {
        }

        [Fact]
        public void The_seeded_administrator_logs_on_with_the_initial_password_only()
        {
            var membership = new CmsMembershipService();

            Assert.True(membership.ValidateUser("admin", "Admin@2012"));
            Assert.True(membership.IsUserInGroup("admin", "Administration access"));
            Assert.False(membership.ValidateUser("admin", "Admin@2013"));
            Assert.False(membership.ValidateUser("nobody", "Admin@2012"));
        }
    }
}
