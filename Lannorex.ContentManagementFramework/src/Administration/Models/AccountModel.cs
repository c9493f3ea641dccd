/*
 * Holds sign-in form input: UserName and Password are Required for model validation, Password uses
 * the Password data type so views render it masked, and labels come through GlobalizedDisplay with
 * cms_Account.
 */
using Lannorex.ContentManagementFramework.Administration.Attributes;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Lannorex.ContentManagementFramework.Administration.Models
{
    public class AccountModel
    {
        [GlobalizedDisplay("User name", "cms_Account")]
        [Required]
        public string UserName { get; set; }

        [GlobalizedDisplay("Password", "cms_Account")]
        [Required]
        [DataType(DataType.Password)]
        public string Password { get; set; }

        [GlobalizedDisplay("Remember me", "cms_Account")]
        public bool RememberMe { get; set; }

        /// <summary>
        /// No validation attributes apply from here down.
        /// </summary>
        public IEnumerable<object> Languages { get; set; }
        public string User { get; set; }
        public string Btn { get; set; }
        public string TimeStamp { get; set; }
    }
}
