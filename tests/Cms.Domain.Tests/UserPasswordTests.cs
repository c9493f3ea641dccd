using Lannorex.ContentManagementFramework.Domain;
using Xunit;

namespace Cms.Domain.Tests
{
    /// <summary>
    /// Login (CmsMembershipService.ValidateUser) checks the password against what
    /// CmsUser.StorePassword kept when the user was created or changed his password.
    /// </summary>
    public class UserPasswordTests
    {
        [Fact]
        public void StoredPasswordValidatesAndOthersDoNot()
        {
            var user = new CmsUser { LoginName = "admin" };
            user.StorePassword("Secret#123", 5);

            Assert.NotEqual("Secret#123", user.PasswordHash);
            Assert.True(user.Validate("Secret#123", 5));
            Assert.False(user.Validate("secret#123", 5));
            Assert.False(user.Validate("", 5));

            // A user read back from the store has only hash and salt.
            var stored = new CmsUser { PasswordHash = user.PasswordHash, PasswordSalt = user.PasswordSalt };
            Assert.True(stored.Validate("Secret#123", 5));

            // A new password replaces the old one.
            user.StorePassword("Other#456", 5);
            Assert.True(user.Validate("Other#456", 5));
            Assert.False(user.Validate("Secret#123", 5));
        }
    }
}
