using System.ComponentModel.DataAnnotations;
using Lannorex.ContentManagementFramework.Web.MvcPowered;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
	/// <summary>
	/// The new password a user must choose at first log-on.
	/// </summary>
	[NewPasswordAndConfirmationMustMatch("NewPassword", "ConfirmPassword", null)]
	public class ForcedPasswordChangeModel
	{
		[Required(ErrorMessage = @"Please enter new password")]
		[StrongPassword]
		[DataType(DataType.Password)]
		public string NewPassword { get; set; }

		[DataType(DataType.Password)]
		public string ConfirmPassword { get; set; }
	}
}
