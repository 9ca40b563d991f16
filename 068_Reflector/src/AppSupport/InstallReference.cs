/*
 * Struct passed by value to the install and uninstall calls, carrying a GUID and two wide strings.
 */
using System;
using System.Runtime.InteropServices;

namespace AppSupport
{
	internal struct InstallReference
	{
		int size;
		int flags;
		Guid schemeId;

		[MarshalAs(UnmanagedType.LPWStr)]
		string identifier;

		[MarshalAs(UnmanagedType.LPWStr)]
		string nonCanonicalData;
	}
}
