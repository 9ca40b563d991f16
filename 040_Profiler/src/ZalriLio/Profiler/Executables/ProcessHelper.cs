using System;
using System.Runtime.InteropServices;
using System.Diagnostics;

namespace ZalriLio.Profiler.Executables
{
	public class ProcessHelper
	{
		//Access token to the process with specified access rights.
		[DllImport("advapi32")]
		private static extern bool OpenProcessToken(IntPtr Process, // handle to process
			int DesiredAccess, // desired access to process
			ref IntPtr TokenHandle // handle to open access token
			);

		/// <summary>
		/// Query access is all that is needed to read the token's user.
		/// </summary>
		public const int TOKEN_QUERY = 0x00000008;
		public struct _SID_AND_ATTRIBUTES
		{
			public IntPtr Sid;
			public int Attributes ;
		}

		private struct TokenUser
		{
			public _SID_AND_ATTRIBUTES User;
		} ;

		private enum TOKEN_INFORMATION_CLASS
		{
			TokenUser = 1
		}


		/// <summary>
		/// Gets the handle of the user that own this process.
		///</summary>
		/// <param name="pToken"></param>
		/// <returns>Handle of the owner of the process.</returns>
		public static IntPtr DumpUserInfo(IntPtr pToken)
		{
			IntPtr tokenHandle;
			tokenHandle = IntPtr.Zero;
			IntPtr returnedSid = IntPtr.Zero;

			// Despite its name, pToken is a process handle. Returns IntPtr.Zero when the token
			// can't be opened.
			if (OpenProcessToken(pToken, TOKEN_QUERY, ref tokenHandle))
			{
				returnedSid = DumpTokenUserInfo(tokenHandle);
				CloseHandle(tokenHandle);
			}
			return returnedSid;
		}


		/// <summary>
		/// Use this function to retrieve user information.
		/// </summary>
		/// <param name="tokenHandle"></param>
		/// <returns>User info in pointer.</returns>
		private static IntPtr DumpTokenUserInfo(IntPtr tokenHandle)
		{
			TokenUser t;
			// Fixed 256-byte buffer, whose size is passed as the available length.
			IntPtr buffer = Marshal.AllocHGlobal(256);
			IntPtr returnValue;
			try
			{
				int bytesWritten = 256;
				GetTokenInformation(tokenHandle, TOKEN_INFORMATION_CLASS.TokenUser, buffer, bytesWritten,
				                    ref bytesWritten);
				// The buffer starts with the TokenUser layout, so the struct is read from its
				// beginning.
				t = (TokenUser) Marshal.PtrToStructure(buffer, typeof (TokenUser));
				// The SID lives inside the buffer, so copy it to its own allocation before freeing.
				returnValue = IntPtr.Zero;
				string sidString = null;
				if (ConvertSidToStringSid(t.User.Sid, ref sidString))
					ConvertStringSidToSid(sidString, ref returnValue);
			}
			finally
			{
				Marshal.FreeHGlobal(buffer);
			}
			return returnValue ;
		}

		//Convert a security identifier (SID) to a string format suitable for display, storage, or transmission.
		[DllImportAttribute("advapi32", CharSet = CharSet.Auto)]
		private static extern bool ConvertSidToStringSid(
			IntPtr Sid, 
			[In(), Out(), MarshalAs(UnmanagedType.LPTStr)] ref string refStringSid);

		/// <summary>
		/// Returns the owner of the process.
		/// </summary>
		/// <param name="p">Process to check.</param>
		/// <returns>Process owner.</returns>
		public static string GetOwnerSid(Process p)
		{
			string userSid=string.Empty ;
			// Process.Handle throws when the process has exited or can't be opened.
			IntPtr userInfo = DumpUserInfo(p.Handle);
			ConvertSidToStringSid(userInfo, ref userSid);		
			if (userInfo != IntPtr.Zero)
				Marshal.FreeHGlobal(userInfo);
			return userSid;
		}


		/// <summary>
		/// Convert a string-format security identifier to a security identifier.
		/// </summary>
		/// <param name="StringSid">A string-format SID.</param>
		/// <param name="pSid">Pointer that receives the SID.</param>
		/// <returns>True if the conversion succeeded.</returns>
		[DllImport("advapi32", CharSet=CharSet.Auto)]
		static extern bool ConvertStringSidToSid(
			[In, MarshalAs(UnmanagedType.LPTStr)] string StringSid, // string-formatted SID
			ref IntPtr pSid);

		//Information that accompaines access token.
		[DllImport("advapi32", SetLastError=true)]
        static extern bool GetTokenInformation(
            IntPtr TokenHandle,
            TOKEN_INFORMATION_CLASS TokenInformationClass,
            IntPtr TokenInformation,
            Int32 TokenInformationLength,
            ref Int32 ReturnLength);

		//Closes an open object handle.
		[DllImport("kernel32")]
        static extern bool CloseHandle(IntPtr hHandle);

		//Get the pseudo handle of the current process.
		[DllImport("kernel32")]
        static extern IntPtr GetCurrentProcess();

	}
}
