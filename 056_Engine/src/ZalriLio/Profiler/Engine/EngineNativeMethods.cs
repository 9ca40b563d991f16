using System;
using System.Runtime.InteropServices;

namespace ZalriLio.Profiler.Engine
{
	/// <summary>
	/// Windows calls the engine makes: WOW64 file-system redirection, the service control manager,
	/// and logging on as another account and loading its profile.
	/// </summary>
	internal static class NativeMethods
	{
		internal const int SC_MANAGER_ALL_ACCESS = 0xF003F;
		internal const int SERVICE_QUERY_STATUS = 0x0004;
		internal const int SERVICE_START = 0x0010;
		internal const int SERVICE_STOP = 0x0020;
		internal const int SC_STATUS_PROCESS_INFO = 0;
		internal const int SERVICE_CONTROL_STOP = 0x00000001;
		internal const int SERVICE_STOPPED = 0x00000001;
		internal const int SERVICE_RUNNING = 0x00000004;
		internal const int LOGON32_LOGON_BATCH = 4;
		internal const int LOGON32_PROVIDER_DEFAULT = 0;
		internal const int PI_NOUI = 1;

		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern bool Wow64DisableWow64FsRedirection(ref IntPtr oldValue);

		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern bool Wow64RevertWow64FsRedirection(IntPtr oldValue);

		[DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		internal static extern int OpenSCManager(string machineName, string databaseName, int desiredAccess);

		[DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		internal static extern int OpenService(int scManager, string serviceName, int desiredAccess);

		[DllImport("advapi32.dll", SetLastError = true)]
		internal static extern bool QueryServiceStatusEx(int service, int infoLevel, IntPtr buffer, int bufferSize, ref int bytesNeeded);

		[DllImport("advapi32.dll", SetLastError = true)]
		internal static extern bool StartService(int service, int numServiceArgs, int serviceArgVectors);

		[DllImport("advapi32.dll", SetLastError = true)]
		internal static extern bool ControlService(int service, int control, ref SERVICE_STATUS status);

		[DllImport("advapi32.dll", SetLastError = true)]
		internal static extern bool CloseServiceHandle(int handle);

		[DllImport("advapi32.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		internal static extern bool LogonUser(string userName, string domain, string password, int logonType, int logonProvider, out IntPtr token);

		[DllImport("userenv.dll", SetLastError = true, CharSet = CharSet.Unicode)]
		internal static extern bool LoadUserProfile(IntPtr token, ref PROFILEINFO profileInfo);

		[DllImport("userenv.dll", SetLastError = true)]
		internal static extern bool UnloadUserProfile(IntPtr token, IntPtr profile);

		[DllImport("kernel32.dll", SetLastError = true)]
		internal static extern bool CloseHandle(IntPtr handle);
	}
}
