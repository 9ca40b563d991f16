/*
 * Logs a Windows account on through the Win32 LogonUser call and loads and unloads that account's
 * user profile. LogOnUser returns a token. LoadProfile needs that token and returns a PROFILEINFO.
 * UnloadProfile takes both the token and that PROFILEINFO. CloseToken releases the token. The only
 * state that flows between the calls is the token and the PROFILEINFO that the caller passes back
 * in.
 */
using System;
using System.Runtime.InteropServices;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.IIS;

/// <summary>
/// Logs on as the ASP.NET user account and loads its profile.
/// </summary>
internal static class AspNetUserSession
{
	public static IntPtr LogOnUser(string username, string password)
	{
		string domainName = null;
		IntPtr userToken;

		if (username == null || username.Length == 0)
		{
			throw new IISException("No username provided for ASP.NET account");
		}

		// Split domain\username into domain and user name
		int s = username.IndexOf('\\');
		if (s >= 0)
		{
			domainName = username.Substring(0, s);
			username = username.Substring(s + 1);
		}
		else if (username.IndexOf('@') < 0)
		{
			domainName = ".";
		}

		Logger.WriteLine("Logging on as user '{0}' on domain '{1}'", username, domainName);

		// The batch logon type is used, so the account needs the batch-job logon right; failure
		// throws IISException carrying the Win32 error code.
		bool success = NativeMethods.LogonUser(username, domainName, password, NativeMethods.LOGON32_LOGON_BATCH, NativeMethods.LOGON32_PROVIDER_DEFAULT, out userToken);
		if (!success)
		{
			int err = Marshal.GetLastWin32Error();
			// This is the error code that the message ties to the missing batch-job logon right,
			// so it gets its own hint instead of the generic message.
			if (err == 1385)
			{
				throw new IISException("Couldn't log on as the ASP.NET user: please ensure the user is granted permission to \"Log on as a batch job\".");
			}
			else
			{
				throw new IISException("Couldn't log on as the ASPNET user " + username + " on domain " + domainName + " [" + err.ToString() + "]");
			}
		}

		return userToken;
	}

	public static void CloseToken(IntPtr userToken)
	{
		if (userToken != IntPtr.Zero)
			NativeMethods.CloseHandle(userToken);
	}

	public static PROFILEINFO LoadProfile(IntPtr userToken, string username)
	{
		string domainName;
		SplitLogon(ref username, out domainName);

		// Load up the user profile...
		PROFILEINFO pi = new PROFILEINFO();
		pi.dwFlags = NativeMethods.PI_NOUI;
		// LoadUserProfile reads dwSize to know the structure layout, so it is set from the
		// marshalled size of the struct.
		pi.dwSize = Marshal.SizeOf(pi);
		pi.lpUserName = username;
		pi.hProfile = IntPtr.Zero;

		if (!NativeMethods.LoadUserProfile(userToken, ref pi))
		{
			throw new Exception("Could not load the ASP.NET user's profile. Please make sure you have administrative rights [" + Marshal.GetLastWin32Error() + "]");
		}
		
		return pi;
	}

	public static void UnloadProfile(IntPtr userToken, PROFILEINFO profileInfo)
	{
		// If the token or the profile handle is zero, nothing is unloaded, so calling this after a
		// failed or skipped load does nothing.
		if (userToken != IntPtr.Zero && profileInfo.hProfile != IntPtr.Zero)
		{
			NativeMethods.UnloadUserProfile(userToken, profileInfo.hProfile);
		}
	}

	private static void SplitLogon(ref string username, out string domainName)
	{
		domainName = ".";
		int s = username.IndexOf('\\');
		if (s >= 0)
		{
			domainName = username.Substring(0, s);
			username = username.Substring(s + 1);
		}
		else if (username.IndexOf('@') < 0)
		{
			domainName = ".";
		}
	}
}
