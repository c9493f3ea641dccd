/*
 * Puts sign-in, sign-out and a default URL behind an interface, so web code can replace them.
 */
namespace Lannorex.ContentManagementFramework.Web.ApplicationRuntime
{
	public interface IFormsAuthenticationService
	{
		string DefaultUrl { get; }
		void SignIn(string userName, bool createPersistentCookie);
		void SignOut();
	}
}
