using System;

namespace App.Core
{
	/// <summary>
	/// Encrypts the login passwords a project saves (ProjectDatabase) with the suite's string
	/// cipher (031's DesStringCipher). Written for this build from its callers; the original class
	/// is in no file. Decrypt throws PasswordDecryptionException for text the cipher cannot read:
	/// the cipher gives an empty string then, and only the encrypted empty string may do that.
	/// </summary>
	internal static class PasswordProtector
	{
		public static string Encrypt(string password)
		{
			return DesStringCipher.Encrypt(password);
		}

		/// <summary>No saved password (the attribute left out) reads as an empty one.</summary>
		public static string Decrypt(string encrypted)
		{
			if (string.IsNullOrEmpty(encrypted))
			{
				return string.Empty;
			}
			string password = DesStringCipher.Decrypt(encrypted);
			if (password.Length == 0 && encrypted != DesStringCipher.Encrypt(string.Empty))
			{
				throw new PasswordDecryptionException();
			}
			return password;
		}
	}

	/// <summary>A saved password that can't be decrypted (ProjectDatabase warns and reads on).</summary>
	internal class PasswordDecryptionException : Exception
	{
		public PasswordDecryptionException()
			: base("The saved password can't be decrypted.")
		{
		}
	}
}
