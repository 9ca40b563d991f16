namespace ZalriLio.SQLBackup.Engine.RemoteInstaller
{
    /// <summary>
    /// This data structure is used to indicate the overall type of error returned by the remote instalelr.
    /// </summary>
    public enum RemoteInstallerError
    {
        /// <summary>
        /// A user was specified that has insufficient rights to access the remote machine
        /// </summary>
        AccessDeniedToRemoteMachine = 0,
        /// <summary>
        /// The machine exists but we can not logon to it because we could not contact it
        /// This could happen if the machine does not exist on the network at all, or if the network is misconfigured
        /// or if the specified destination machine is not currently connected to the network
        /// or if DCOM permissions are misconfigured (rare)
        /// </summary>
        CouldNotReachRemoteMachine = 1,
        /// <summary>
        /// We managed to logon to the remote machine but the user supplied is a local administrator, and not a domain administrator
        /// </summary>
        InstallationUserIsNotAnElevatedAdministrator = 2,
        /// <summary>
        /// The authentication triplet was rejected on the remote machine
        /// </summary>
        InstallationUserLoginFailed = 3,
        /// <summary>
        /// Our logic failure should never occur. Only returned if the authentication triplet and connection are both null, or both not null
        /// </summary>
        NoInstallationUserSpecified = 4,
        /// <summary>
        /// The remote installer returned an error exit code
        /// </summary>
        RemoteInstallerReturnedAnError = 5,
        /// <summary>
        /// Somewhere in the program an exception was thrown that we didn't specifically handle and/or that we can not account for below. We don't
        /// advertise this code as its hard to debug, and implying that it is some kind of expected possibility is to be avoided.
        /// </summary>
        UnexpectedError = 6,
        /// <summary>
        /// We tried to connect to the installion server but something went wrong. This is probably due to the machine either being incorrectly configured, or incorrectly managed by
        /// the Enterprise Administrator or both.
        /// </summary>
        WMIError = 7
    }
}
