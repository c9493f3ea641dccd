/*
 * Creates, edits and deletes user groups and users through CmsMembershipService, each change in a
 * committed BusinessServiceTransaction. The results are read back through the group, user and
 * user-information services. Names come from DatabaseFixture.Unique, and lookups by name or email
 * expect exactly one match.
 */
using System.Linq;
using System.Web.Mvc;
using Lannorex.ContentManagementFramework.Administration.Controllers;
using Lannorex.ContentManagementFramework.BizFacade.Services;
using Lannorex.ContentManagementFramework.Domain;
using Lannorex.ContentManagementFramework.Domain.Bases;
using Lannorex.ContentManagementFramework.Domain.Special;
using Lannorex.ContentManagementFramework.Web.ApplicationRuntime;
using Lannorex.DomainFramework.BusinessService;
using Telerik.Web.Mvc;
using Xunit;

namespace Cms.Database.Tests
{
    [Collection("Database")]
    public class UserTests
    {
        private readonly CmsMembershipService _membership = new CmsMembershipService();
        private readonly CmsUserGroupService _groups = new CmsUserGroupService();
        private readonly CmsUserInformationService _information = new CmsUserInformationService();

        public UserTests(DatabaseFixture db)
        {
        }

        [Fact]
        public void User_groups_are_added_renamed_and_deleted()
        {
            // CmsUserGroupController.Add / Edit / _Delete.
            var name = DatabaseFixture.Unique("group");
            using (var transaction = new BusinessServiceTransaction<CmsUserGroup>())
            {
                // The returned group is not kept; it is looked up by name below, and Single fails
                // if no group or more than one group has that name.
                _membership.CreateUserGroup(name, false, SiteAwareCategory.Site);
                transaction.Commit();
            }
            var group = _membership.GetAllUserGroups().Single(p => p.GroupName == name);
            // SiteAwareCategory.Site gives the group the context site, site 1 here.
            Assert.Equal(1, group.SiteId);

            // The rename is made on a freshly loaded copy.
            group = _groups.FindOne(group.Id);
            group.GroupName = name + "-renamed";
            using (var transaction = new BusinessServiceTransaction<CmsUserGroup>())
            {
                _membership.UpdateUserGroup(group);
                transaction.Commit();
            }
            Assert.Equal(name + "-renamed", _groups.FindOne(group.Id).GroupName);

            // Deleting takes a freshly loaded entity and, unlike the other changes here, runs
            // outside a transaction.
            _membership.DeleteUserGroup(_groups.FindOne(group.Id));
            Assert.DoesNotContain(_groups.FindAll(), p => p.Id == group.Id);
        }

        [Fact]
        public void The_user_grid_past_its_last_page_is_empty()
        {
            // CmsUserController._Index, as the grid asks for a page.
            var grid = Assert.IsType<ViewResult>(new CmsUserController()._Index(new GridCommand { Page = 1000, PageSize = 10 }));
            Assert.Equal(0, ((GridModel<CmsUser>)grid.Model).Total);
        }

        [Fact]
        public void Users_are_created_in_groups_log_on_are_edited_and_deleted()
        {
            CmsUserGroup group;
            using (var transaction = new BusinessServiceTransaction<CmsUserGroup>())
            {
                group = _membership.CreateUserGroup(DatabaseFixture.Unique("group"), false, SiteAwareCategory.Site);
                transaction.Commit();
            }

            // CmsUserController.Add.
            var login = DatabaseFixture.Unique("user");
            var email = login + "@example.com";
            // The email must not be taken before the user is created.
            Assert.Null(new CmsUserService().GetByEmail(email));
            CmsUser user;
            using (var transaction = new BusinessServiceTransaction<CmsUserInformation>())
            {
                // Password "First@123" is checked by ValidateUser below and replaced later.
                user = _membership.CreateUser(login, email, "Ann", false, SiteAwareCategory.Site, "Lee", "First@123", false, "en-US");
                // The group is passed as a new object carrying only its Id.
                _membership.AssignToGroups(user, new[] { new CmsUserGroup { Id = group.Id } });
                transaction.Commit();
            }
            Assert.Equal(user.Id, new CmsUserService().GetByEmail(email).Id);
            Assert.True(_membership.ValidateUser(login, "First@123"));
            Assert.True(_membership.IsUserInGroup(login, group.GroupName));
            // GetForUserGroup lists exactly this user, the group's only member.
            Assert.Equal(new[] { user.Id }, new CmsUserService().GetForUserGroup(group.Id).Select(p => p.Id));
            Assert.Contains(_information.GetAllUserInformationForManagement(1, 1000).Select(p => p.LoggedInUser), p => p.Id == user.Id && p.Firstname == "Ann");

            // CmsUserController.Edit: new name, then a new password, then out of the group.
            var edited = new CmsUser { Id = user.Id, LoginName = login, UserEmail = email, Firstname = "Anna", Lastname = "Lee", IsEnabled = true, Locale = "en-US" };
            using (var transaction = new BusinessServiceTransaction<CmsUserInformation>())
            {
                // This overload takes no password, and the original one still validates
                // afterwards.
                _membership.UpdateUser(edited, false);
                transaction.Commit();
            }
            var managed = _information.GetUserInformationForManagement(user.Id);
            Assert.Equal("Anna", managed.LoggedInUser.Firstname);
            // The edit keeps the user's group membership.
            Assert.Equal(new[] { group.Id }, managed.LoggedInUserGroups.Select(p => p.Id));
            Assert.True(_membership.ValidateUser(login, "First@123"));

            using (var transaction = new BusinessServiceTransaction<CmsUserInformation>())
            {
                // The overload with a password replaces it; the group removal shares the same
                // transaction.
                _membership.UpdateUser(edited, "Second@123", false);
                _membership.RemoveFromGroups(edited, new[] { new CmsUserGroup { Id = group.Id } });
                transaction.Commit();
            }
            Assert.True(_membership.ValidateUser(login, "Second@123"));
            // The first password no longer validates once replaced.
            Assert.False(_membership.ValidateUser(login, "First@123"));
            Assert.False(_membership.IsUserInGroup(login, group.GroupName));

            // _Delete.
            using (var transaction = new BusinessServiceTransaction<CmsUserInformation>())
            {
                // DeleteUser takes the user as loaded for management, not the edited stub.
                _membership.DeleteUser(_information.GetUserInformationForManagement(user.Id).LoggedInUser);
                transaction.Commit();
            }
            // After deletion neither the login nor the email resolves.
            Assert.False(_membership.ValidateUser(login, "Second@123"));
            Assert.Null(new CmsUserService().GetByEmail(email));
        }
    }
}
