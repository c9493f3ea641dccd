using System;
using System.Security.Cryptography;
using System.Text;
using System.Web.Script.Serialization;
using System.Xml.Serialization;

namespace Lannorex.ContentManagementFramework.Domain
{
	/// <summary>
	/// User of the system. The password is kept as a salted hash:
	/// PasswordHash = Base64(SHA256(UTF-8 bytes of PasswordSalt + password)).
	/// </summary>
	[Serializable]
	public class CmsUser : CmsSiteEntityObject
	{
		public virtual string LoginName { get; set; }

		public virtual string UserEmail { get; set; }

		public virtual string Firstname { get; set; }

		public virtual string Lastname { get; set; }

		/// <summary>
		/// Culture name of the user's language, e.g. "en-US".
		/// </summary>
		public virtual string Locale { get; set; }

		public virtual string PasswordHash { get; set; }

		public virtual string PasswordSalt { get; set; }

		/// <summary>
		/// True while the user still has the password he was given (generated), which he must
		/// change at first login.
		/// </summary>
		public virtual bool HasInitialPassword { get; set; }

		public virtual bool IsEnabled { get; set; }

		public virtual bool IsSystem { get; set; }

		[XmlIgnore]
		[ScriptIgnore]
		public string UserCreatedBy { get; set; }

		[XmlIgnore]
		[ScriptIgnore]
		public string UserLastUpdatedBy { get; set; }

		/// <summary>
		/// The password last given to StorePassword, kept in memory only (for the e-mail that tells
		/// it to the user).
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public string PlainPassword { get; private set; }

		/// <summary>
		/// Full name: first name and last name.
		/// </summary>
		[XmlIgnore]
		[ScriptIgnore]
		public string UserName
		{
			get { return string.Format("{0} {1}", Firstname, Lastname).Trim(); }
		}

		/// <summary>
		/// Sets a new password: a new salt and the hash of the password with it.
		/// </summary>
		/// <param name="password">New password.</param>
		/// <param name="historyDepth">Number of previous passwords the caller's policy keeps; only
		/// the current hash is stored on the user.</param>
		public void StorePassword(string password, int historyDepth)
		{
			if (string.IsNullOrEmpty(password))
			{
				throw new ArgumentException("The password is empty.", "password");
			}
			var salt = new byte[16];
			using (var random = RandomNumberGenerator.Create())
			{
				random.GetBytes(salt);
			}
			PasswordSalt = Convert.ToBase64String(salt);
			PasswordHash = HashPassword(PasswordSalt, password);
			PlainPassword = password;
		}

		/// <summary>
		/// True when the password matches the stored hash.
		/// </summary>
		/// <param name="password">Password to check.</param>
		/// <param name="historyDepth">See <see cref="StorePassword"/>.</param>
		public bool Validate(string password, int historyDepth)
		{
			return !string.IsNullOrEmpty(password) && !string.IsNullOrEmpty(PasswordHash)
				&& string.Equals(PasswordHash, HashPassword(PasswordSalt, password), StringComparison.Ordinal);
		}

		private static string HashPassword(string salt, string password)
		{
			using (var sha = SHA256.Create())
			{
				return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes((salt ?? string.Empty) + password)));
			}
		}

		public override string TypeParameter
		{
			get { return "User"; }
		}
	}
}
