/*
 * Reports whether the machine is in a domain and whether the process runs as an administrator and
 * elevated. GetDataImpl reads domain membership and the token elevation type through
 * GetDataSafely, with Unknown as the fallback for the elevation call. It then maps the elevation
 * type to two nullable flags. The result appears only in the detailed view; the summary is null.
 */
using System;
using System.DirectoryServices.ActiveDirectory;
using System.Runtime.InteropServices;
using System.Security.Principal;

namespace ZalriLio.Usage.Client.Payload.SessionStarted.Windows
{
    internal sealed class SecurityDataSource : PayloadDataSourceBase
    {
        private enum TokenInformationClass
        {
            /// <summary>
            /// This is the TOKEN_INFORMATION_CLASS value passed to GetTokenInformation to ask for
            /// the elevation type.
            /// </summary>
            TokenElevationType = 18
        }

        /// <summary>
        /// Mirrors the native elevation type values, which are read back as a 32-bit integer.
        /// Unknown is used as the fallback when the type cannot be read.
        /// </summary>
        private enum TokenElevationType
        {
            Unknown = 0,
            Default = 1,
            Full = 2,
            Limited = 3
        }

        public SecurityDataSource(OnDataError onError) : base(true, onError)
        {
        }

        protected override PayloadData GetDataImpl()
        {
            object aDomain = GetDataSafely(IsJoinedToADomain);

            var elevationInformation = GetDataSafely(GetTokenElevationType, fallbackData: TokenElevationType.Unknown);
            object runningAsAdmin;
            object runningElevated;
            // Default maps to not admin and not elevated, Full to both, Limited to admin but not
            // elevated, and Unknown or any other value to null for both.
            switch (elevationInformation)
            {
                case TokenElevationType.Default: // User is not an administrator
                    runningAsAdmin = false;
                    runningElevated = false;
                    break;
                case TokenElevationType.Full: // Running as administrator
                    runningAsAdmin = true;
                    runningElevated = true;
                    break;
                case TokenElevationType.Limited: // Running as standard user
                    runningAsAdmin = true;
                    runningElevated = false;
                    break;
                default: // Unknown
                    runningAsAdmin = null;
                    runningElevated = null;
                    break;
            }

            var aMachine = new
            {
                isJoinedToADomain = aDomain,
                runningAsAdmin,
                runningElevated
            };
            return new PayloadData(null, aMachine);
        }

        /// <summary>
        /// Returns true when GetComputerDomain succeeds and false when no domain object is found.
        /// It returns null for the three directory-service exceptions, where membership cannot be
        /// decided. Any other exception propagates to the caller.
        /// </summary>
        private static bool? IsJoinedToADomain()
        {
            try
            {
                Domain.GetComputerDomain();
                return true;
            }
            catch (ActiveDirectoryObjectNotFoundException)
            {
                // User is not joined to a domain
                return false;
            }
            catch (Exception ex) when (ex is ActiveDirectoryOperationException ||
                                       ex is ActiveDirectoryServerDownException ||
                                       ex is System.DirectoryServices.DirectoryServicesCOMException)
            {
                //We cannot get specific error codes for these exceptions (see https://msdn.microsoft.com/en-us/library/system.directoryservices.activedirectory.domain.getcomputerdomain(v=vs.110).aspx#Anchor_2 )
                return null;
            }
        }
        private static TokenElevationType GetTokenElevationType()
        {
            WindowsIdentity identity = WindowsIdentity.GetCurrent();
            // Membership in the Administrators role returns Full straight away, without querying
            // the token.
            var windowsPrincipal = new WindowsPrincipal(identity);
            // Check if the user is an admin, so we can tell if they are running elevated or not.
            if (windowsPrincipal.IsInRole(WindowsBuiltInRole.Administrator))
            {
                return TokenElevationType.Full; // Administrators are running elevated
            }

            // A four-byte unmanaged buffer holds the returned value, and the finally block frees
            // it whether the call succeeds or throws.
            int tokenInfLength = Marshal.SizeOf(typeof(int));
            IntPtr tokenInformation = Marshal.AllocHGlobal(tokenInfLength);
            try
            {
                // On failure the last Win32 error becomes the inner exception of an
                // InvalidOperationException, which propagates to the GetDataSafely call in
                // GetDataImpl.
                if (!GetTokenInformation(identity.Token, TokenInformationClass.TokenElevationType, tokenInformation, tokenInfLength, out tokenInfLength))
                {
                    Exception exceptionForLastWin32Error = Marshal.GetExceptionForHR(Marshal.GetHRForLastWin32Error());
                    throw new InvalidOperationException("Couldn't get token information", exceptionForLastWin32Error);
                }

                return (TokenElevationType)Marshal.ReadInt32(tokenInformation);
            }
            finally
            {
                if (tokenInformation != IntPtr.Zero)
                {
                    Marshal.FreeHGlobal(tokenInformation);
                }
            }
        }
        [DllImport("advapi32.dll", SetLastError = true)]
        private static extern bool GetTokenInformation(IntPtr tokenHandle, TokenInformationClass tokenInformationClass, IntPtr tokenInformation, int tokenInformationLength, out int returnLength);


    }
}
