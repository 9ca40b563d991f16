namespace ZalriLio.Installer.Adapter
{
    /// <summary>
    /// The adapter's texts for the user and the log; {0}, {1} take the values the callers give.
    /// </summary>
    internal static class UserFacingStrings
    {
        internal static string Dependency_CouldNotExecute => "{0} could not be run.";
        internal static string Dependency_NonZeroExitCode => "{0} failed with exit code {1}.";
        internal static string Dependency_Skipped => "Skipping {0} (required: {1}).";
        internal static string Download_Description => "Downloading {0}...";
        internal static string Download_Error => "{0} could not be downloaded.";
        internal static string Download_NoInternetConnection => "A prerequisite must be downloaded, but there is no internet connection.";
        internal static string ExtractPowershellScript_Failed => "Could not write the PowerShell script {0}.";
        internal static string ExtractPowershellScript_Start => "Writing the PowerShell script {0}.";
        internal static string InstallFailed_PermissionDenied => "You do not have permission to write to {0}.";
        internal static string MsiRequirements_PackageError => "The installer package could not be read.";
        internal static string Msi_CannotParseParameters => "The installer parameters could not be read.";
        internal static string Msi_CannotParseParametersWithList => "The installer parameters could not be read: {0}";
        internal static string NeverFulfilledRequirement_Description => "This requirement can never be met on this computer.";
        internal static string Prerequisite_UnexpectedActionType => "The prerequisite has an action of an unexpected type: {0}.";
    }
}
