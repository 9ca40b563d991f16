/*
 * Reads and writes string registry values through advapi32 with an explicit registry view. Each
 * helper opens the key with the needed access right ORed with the 64-bit or 32-bit view flag, does
 * one query or set, and closes the handle in finally. Reads report any failure as null, while
 * writes throw Win32Exception with the returned code. RegHive holds the predefined handle values
 * for HKEY_LOCAL_MACHINE and HKEY_CURRENT_USER.
 */
using System;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Text;

namespace ZalriLio.SQLBackup.Engine.HostedStorage
{
	public static class RegistryWow6432
	{
		[DllImport("advapi32.dll", SetLastError=true)]
		public static extern Int32 RegQueryValueEx(
			UIntPtr hKey,
			string lpValueName,
			Int32 lpReserved,
			ref UInt32 lpType,
			StringBuilder lpData,
			ref UInt32 lpcbData);

		[DllImport( "advapi32.dll", SetLastError = true )]
		public static extern Int32 RegSetValueEx(
			UIntPtr hKey,
			string lpValueName,
			Int32 lpReserved,
			UInt32 dwType,
			StringBuilder lpData,
			UInt32 cbData );

		[DllImport( "advapi32.dll", SetLastError = true )]
		private static extern Int32 RegOpenKeyEx(
			UIntPtr hKey,
			string lpSubKey,
			UInt32 ulOptions,
			Int32 samDesired,
			out UIntPtr phkResult );

		[DllImport( "advapi32.dll", SetLastError = true )]
		private static extern Int32 RegCloseKey(
			UIntPtr hKey );

		public static string GetRegKey64(UIntPtr inHive, string inKeyName, string inPropertyName)
        {
			// Uses the 64-bit view, so a 32-bit process still reads the native key rather than the
			// redirected one.
			return GetRegKey64(inHive, inKeyName, RegSam.Wow6464Key, inPropertyName);
		}

		public static string GetRegKey32(UIntPtr inHive, string inKeyName, string inPropertyName)
		{
			return GetRegKey64(inHive, inKeyName, RegSam.Wow6432Key, inPropertyName);
		}

		public static string GetRegKey64(UIntPtr inHive, string inKeyName, RegSam in32Or64Key, string inPropertyName)
		{
			var hResult = UIntPtr.Zero;

			try
			{
				var result = RegOpenKeyEx( inHive, inKeyName, 0,
											(int)RegSam.QueryValue | (int)in32Or64Key, out hResult );

				if ( result != 0 )
				{
					return null;
				}

				UInt32 type = 0;
				// The buffer holds 1024 characters and length gives the API that size; a longer
				// value makes the query return a nonzero code, so null is returned. The value's
				// registry type is not checked.
				UInt32 length = 1024;
				var lpData = new StringBuilder(1024);

				result = RegQueryValueEx( hResult, inPropertyName, 0, ref type, lpData, ref length );
				if ( result != 0 )
				{
					return null;
				}

				return lpData.ToString();
			}
			finally
			{
		        // The handle is closed only when the open produced one.
		        if ( UIntPtr.Zero != hResult )
				{
					RegCloseKey( hResult );
				}
			}
		}

		public static void SetRegKey64(UIntPtr inHive, string inKeyName, string inPropertyName, string inPropertyValue)
		{
			SetRegKey64(inHive, inKeyName, RegSam.Wow6464Key, inPropertyName, inPropertyValue);
		}

		public static void SetRegKey32(UIntPtr inHive, string inKeyName, string inPropertyName, string inPropertyValue)
		{
			SetRegKey64(inHive, inKeyName, RegSam.Wow6432Key, inPropertyName, inPropertyValue);
		}

		public static void SetRegKey64(UIntPtr inHive, string inKeyName, RegSam in32Or64Key, string inPropertyName, string inPropertyValue)
		{
			var hResult = UIntPtr.Zero;

			try
			{
				// Needs SetValue access on an existing key; a missing key throws rather than being
				// created.
				var result = RegOpenKeyEx(inHive, inKeyName, 0, (int)RegSam.SetValue | (int)in32Or64Key, out hResult);

				if ( result != 0 )
				{
					throw new Win32Exception( result );
				}

				// The value is always written with the RegSz type.
				var type = Convert.ToUInt32( RegTypes.RegSz );
				var lpData = new StringBuilder();
				lpData.Append( inPropertyValue );

				result = RegSetValueEx( hResult, inPropertyName, 0, type, lpData, (UInt32)lpData.Length );
				if (result != 0)
				{
					throw new Win32Exception(result);
				}
			}
			finally
			{
				if ( UIntPtr.Zero != hResult )
				{
					RegCloseKey(hResult);
				}
			}
		}
	}

	public static class RegHive
	{
		public static readonly UIntPtr	s_HkeyLocalMachine	= new UIntPtr( 0x80000002u );
		public static readonly UIntPtr	s_HkeyCurrentUser		= new UIntPtr( 0x80000001u );
	}
}
