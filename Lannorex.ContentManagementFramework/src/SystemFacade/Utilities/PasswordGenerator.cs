using System;
using System.Security.Cryptography;
using System.Text;

namespace Lannorex.ContentManagementFramework.SystemFacade.Utilities
{
	/// <summary>
	/// Generates random passwords that meet the membership password rule: at least one digit, one
	/// lower-case letter, one upper-case letter and one special character.
	/// </summary>
	public static class PasswordGenerator
	{
		private static readonly string[] CharacterSets =
		{
			"abcdefghijkmnopqrstuvwxyz",
			"ABCDEFGHJKLMNPQRSTUVWXYZ",
			"23456789",
			"!@#$%&*?_-+="
		};

		/// <summary>
		/// A password of the given length (at least one character of each set, so 4 or more).
		/// </summary>
		public static string Generate(int length)
		{
			length = Math.Max(length, CharacterSets.Length);
			var password = new StringBuilder(length);
			using (var random = new RNGCryptoServiceProvider())
			{
				for (var i = 0; i < length; i++)
				{
					// The first characters take one of each set; the rest any set.
					var set = CharacterSets[i < CharacterSets.Length ? i : Next(random, CharacterSets.Length)];
					password.Insert(Next(random, password.Length + 1), set[Next(random, set.Length)]);
				}
			}
			return password.ToString();
		}

		private static int Next(RandomNumberGenerator random, int maxValue)
		{
			var bytes = new byte[4];
			random.GetBytes(bytes);
			return (int)(BitConverter.ToUInt32(bytes, 0) % (uint)maxValue);
		}
	}
}
