/*
 * Wraps the Windows Credential UI functions used to prompt for credentials, parse a user name and
 * confirm credentials. The managed PromptForCredentials copies the caller's user name and password
 * into 100-character buffers, sets the structure size and calls the native prompt. It then writes
 * the edited values and the save choice back through its ref parameters. ParseUserName splits an
 * entered name into user and domain parts, and ConfirmCredentials tells the credential manager
 * whether to keep credentials from a prompt made with EXPECT_CONFIRMATION.
 */
using System;
using System.Runtime.InteropServices;
using System.Security;
using System.Text;

namespace ZalriLio.Licensing.Client.UI
{
	internal static class Credui
	{
		[Flags]
		internal enum Flags
		{
			INCORRECT_PASSWORD = 0x1,
			DO_NOT_PERSIST = 0x2,
			REQUEST_ADMINISTRATOR = 0x4,
			EXCLUDE_CERTIFICATES = 0x8,
			REQUIRE_CERTIFICATE = 0x10,
			SHOW_SAVE_CHECK_BOX = 0x40,
			ALWAYS_SHOW_UI = 0x80,
			REQUIRE_SMARTCARD = 0x100,
			PASSWORD_ONLY_OK = 0x200,
			VALIDATE_USERNAME = 0x400,
			COMPLETE_USERNAME = 0x800,
			PERSIST = 0x1000,
			SERVER_CREDENTIAL = 0x4000,
			EXPECT_CONFIRMATION = 0x20000,
			GENERIC_CREDENTIALS = 0x40000,
			USERNAME_TARGET_CREDENTIALS = 0x80000,
			KEEP_USERNAME = 0x100000
		}

		/// <summary>
		/// Mirrors the native info structure field for field in the same order; cbSize must hold
		/// its marshalled size.
		/// </summary>
		internal struct Info
		{
			internal int cbSize;

			internal IntPtr hwndParent;

			[MarshalAs(UnmanagedType.LPWStr)]
			internal string pszMessageText;

			[MarshalAs(UnmanagedType.LPWStr)]
			internal string pszCaptionText;

			internal IntPtr hbmBanner;
		}

		/// <summary>
		/// Win32 error codes that these functions return.
		/// </summary>
		internal enum ReturnCodes
		{
			NO_ERROR = 0,
			ERROR_CANCELLED = 1223,
			ERROR_NO_SUCH_LOGON_SESSION = 1312,
			ERROR_NOT_FOUND = 1168,
			ERROR_INVALID_ACCOUNT_NAME = 1315,
			ERROR_INSUFFICIENT_BUFFER = 122,
			ERROR_INVALID_PARAMETER = 87,
			ERROR_INVALID_FLAGS = 1004
		}

		[DllImport("credui", EntryPoint = "CredUIPromptForCredentialsW", CharSet = CharSet.Unicode)]
		internal static extern ReturnCodes PromptForCredentials(ref Info pUiInfo, string pszTargetName, IntPtr reserved1, int dwAuthError, StringBuilder pszUserName, int ulUserNameMaxChars, StringBuilder pszPassword, int ulPasswordMaxChars, ref int save, Flags dwFlags);

		[DllImport("credui", EntryPoint = "CredUIParseUserNameW", CharSet = CharSet.Unicode)]
		internal static extern ReturnCodes CredUIParseUserName(string username, StringBuilder user, int userBufferSize, StringBuilder domain, int domainBufferSize);

		internal static ReturnCodes PromptForCredentials(Info info, string sTargetName, int dwAuthError, ref string sUserName, ref string sPassword, ref bool bSave, Flags dwFlags)
		{
			// The save flag crosses as an int: true becomes 1, and any nonzero value coming back
			// reads as true.
			int num = Convert.ToInt32(bSave);
			StringBuilder stringBuilder = new StringBuilder(FitBuffer(sUserName), 100);
			StringBuilder stringBuilder2 = new StringBuilder(FitBuffer(sPassword), 100);
			// cbSize is filled on the by-value copy, so the caller's Info is left unchanged.
			info.cbSize = Marshal.SizeOf(info);
			ReturnCodes result = PromptForCredentials(ref info, sTargetName, IntPtr.Zero, dwAuthError, stringBuilder, 100, stringBuilder2, 100, ref num, dwFlags);
			sUserName = stringBuilder.ToString();
			sPassword = stringBuilder2.ToString();
			bSave = Convert.ToBoolean(num);
			return result;
		}

		/// <summary>
		/// Null becomes empty, and longer text is cut to 99 characters, so a 150-character name
		/// passes only its first 99.
		/// </summary>
		private static string FitBuffer(string value)
		{
			if (value == null)
			{
				return string.Empty;
			}
			// Leave room for the terminating null within the 100-character buffer.
			return value.Length < 100 ? value : value.Substring(0, 99);
		}

		internal static ReturnCodes ParseUserName(string username, out string userPart, out string domainPart)
		{
			StringBuilder stringBuilder = new StringBuilder(100);
			StringBuilder stringBuilder2 = new StringBuilder(100);
			ReturnCodes result = CredUIParseUserName(username, stringBuilder, 100, stringBuilder2, 100);
			userPart = stringBuilder.ToString();
			domainPart = stringBuilder2.ToString();
			return result;
		}

		[DllImport("credui", EntryPoint = "CredUIConfirmCredentialsW", CharSet = CharSet.Unicode)]
		internal static extern ReturnCodes CredUIConfirmCredentials(string pszTargetName, bool bConfirm);

		internal static ReturnCodes ConfirmCredentials(string sTargetName, bool bSave)
		{
			return CredUIConfirmCredentials(sTargetName, bSave);
		}
	}
}
