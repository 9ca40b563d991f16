/*
 * Turns an MsiErrorCode into a readable sentence for exception texts and logs. Describe pairs the
 * numeric value with the text from the private Message switch, which has one case per listed code
 * and a fallback for any other value.
 */
namespace ZalriLio.InstallerEngine.Msi
{
    public static class MsiErrorCodeExtensions
    {
        /// <summary>
        /// Gives "MSI returned failure code &lt;number&gt;: &lt;text&gt;." with the final period
        /// added here, which is why none of the texts end in one; the word "failure" appears even
        /// for Success or SuccessRebootInitiated.
        /// </summary>
        public static string Describe(this MsiErrorCode code)
        {
            return $"MSI returned failure code {(int) code}: {code.Message()}.";
        }

        private static string Message(this MsiErrorCode code)
        {
            // Each case returns at once, so the order of cases does not matter; a value cast from
            // an int with no matching member lands in default.
            switch (code)
            {
                // The wording speaks of an installation, although the same switch serves property,
                // record and view calls.
                case MsiErrorCode.Success: return "Successful installation";
                case MsiErrorCode.FileNotFound: return "The system cannot find the file specified";
                case MsiErrorCode.AccessDenied: return "Access is denied";
                // Expected when a call gets a handle that is zero or already closed, as after
                // Dispose in MSIPackage or MSIView sets it to zero.
                case MsiErrorCode.InvalidHandle: return "The handle is invalid";
                case MsiErrorCode.NotEnoughMemory: return "Not enough storage is available to process this command";
                case MsiErrorCode.InvalidData: return "The data is invalid";
                case MsiErrorCode.OutOfMemory: return "Not enough storage is available to complete this operation";
                case MsiErrorCode.InvalidParameter: return "The parameter is incorrect";
                case MsiErrorCode.OpenFailed: return "The system cannot open the device or file specified";
                case MsiErrorCode.DiskFull: return "There is not enough space on the disk";
                case MsiErrorCode.CallNotImplemented: return "This function is not available for this platform";
                case MsiErrorCode.BadPathName: return "The specified path is invalid";
                case MsiErrorCode.NoData: return "No data is available";
                // MSIPackage.GetProperty handles MoreData itself by growing its buffer, so this
                // text appears only when its second call also reports MoreData.
                case MsiErrorCode.MoreData: return "More data is available";
                // MSIView's enumerator stops on any nonzero fetch result, so on that path this
                // code ends a row loop rather than reaching this text.
                case MsiErrorCode.NoMoreItems: return "No more data is available";
                case MsiErrorCode.Directory: return "The directory name is invalid";
                case MsiErrorCode.FileInvalid:
                    return
                        "The volume for a file has been externally altered so that the opened file is no longer valid";
                case MsiErrorCode.AppHelpBlock:
                    return "The product may be incompatible with the current operating system";
                case MsiErrorCode.InstallServiceFailure:
                    return
                        "The Windows Installer Service could not be accessed. This can occur if you are running Windows in safe mode, or if the Windows Installer is not correctly installed";
                // MSIInstaller.Install returns this code rather than throwing, so the caller has
                // to check for a cancelled install.
                case MsiErrorCode.InstallUserExit: return "User canceled installation";
                case MsiErrorCode.InstallFailure: return "Fatal error during installation";
                case MsiErrorCode.InstallSuspend: return "Installation suspended, incomplete";
                case MsiErrorCode.UnknownProduct:
                    return "The attempted action is only valid for products that are currently installed";
                case MsiErrorCode.UnknownFeature: return "Feature ID not registered";
                case MsiErrorCode.UnknownComponent: return "Component ID not registered";
                case MsiErrorCode.UnknownProperty: return "Unknown property";
                case MsiErrorCode.InvalidHandleState: return "Handle is in an invalid state";
                case MsiErrorCode.BadConfiguration: return "The configuration data for this product is corrupt";
                case MsiErrorCode.IndexAbsent: return "Component qualifier not present";
                case MsiErrorCode.InstallSourceAbsent:
                    return
                        "The installation source for this product is not available. Verify that the source exists and that you can access it";
                case MsiErrorCode.InstallPackageVersion:
                    return
                        "This installation package cannot be installed by the Windows Installer service. You must install a Windows service pack that contains a newer version of the Windows Installer service";
                case MsiErrorCode.ProductUninstalled: return "Product is uninstalled";
                case MsiErrorCode.BadQuerySyntax: return "SQL query syntax invalid or unsupported";
                case MsiErrorCode.InvalidField: return "Record field does not exist";
                case MsiErrorCode.InstallAlreadyRunning:
                    return
                        "Another installation is already in progress. Complete that installation before proceeding with this install";
                case MsiErrorCode.InstallPackageOpenFailed:
                    return
                        "This installation package could not be opened. Verify that the package exists and that you can access it";
                case MsiErrorCode.InstallPackageInvalid:
                    return
                        "This installation package could not be opened. Contact Zalrilio to verify that this is a valid Windows Installer package";
                case MsiErrorCode.InstallUiFailure:
                    return
                        "There was an error starting the Windows Installer service user interface.  Contact your support personnel";
                case MsiErrorCode.InstallLogFailure:
                    return
                        "Error opening installation log file.  Verify that the log file location exists and is writable";
                case MsiErrorCode.InstallLanguageUnsupported:
                    return
                        "This language of this installation package is not supported by your system";
                case MsiErrorCode.InstallTransformFailure:
                    return "Error applying transforms.  Verify that the specified transform paths are valid";
                case MsiErrorCode.InstallPackageRejected:
                    return "The system administrator has set policies to prevent this installation";
                // MSIPackage.DoAction reduces this and every other non-Success code to false and
                // keeps the value only in its log line.
                case MsiErrorCode.FunctionNotCalled: return "Function could not be executed";
                case MsiErrorCode.FunctionFailed: return "Function failed during execution";
                case MsiErrorCode.InvalidTable: return "Invalid or unknown table specified";
                case MsiErrorCode.DatatypeMismatch: return "Data supplied is of wrong type";
                case MsiErrorCode.UnsupportedType: return "Data of this type is not supported";
                case MsiErrorCode.CreateFailed: return "The Windows Installer service failed to start";
                case MsiErrorCode.InstallTempUnwritable:
                    return
                        "The Temp folder is on a drive that is full or is inaccessible. Free up space on the drive or verify that you have write permission on the Temp folder";
                case MsiErrorCode.InstallPlatformUnsupported:
                    return
                        "This installation package is not supported by this processor type";
                case MsiErrorCode.InstallNotused: return "Component not used on this machine";
                case MsiErrorCode.PatchPackageOpenFailed:
                    return
                        "This patch package could not be opened. Verify that the patch package exists and that you can access it";
                case MsiErrorCode.PatchPackageInvalid:
                    return
                        "This patch package could not be opened. Contact the application vendor to verify that this is a valid Windows Installer patch package";
                case MsiErrorCode.PatchPackageUnsupported:
                    return
                        "This patch package cannot be processed by the Windows Installer service.  You must install a Windows service pack that contains a newer version of the Windows Installer service";
                case MsiErrorCode.ProductVersion:
                    return
                        "Another version of this product is already installed.  Installation of this version cannot continue. To configure or remove the existing version of this product, use Add/Remove Programs on the Control Panel";
                // MSIInstaller.Install throws ArgumentOutOfRangeException with its own message for
                // this code instead of returning it.
                case MsiErrorCode.InvalidCommandLine:
                    return
                        "Invalid command line argument.  Consult the Windows Installer SDK for detailed command line help";
                case MsiErrorCode.InstallRemoteDisallowed:
                    return
                        "Only administrators have permission to add, remove, or configure server software during a Terminal services remote session. If you want to install or configure software on the server, contact your network administrator";
                case MsiErrorCode.SuccessRebootInitiated:
                    return
                        "The requested operation completed successfully. The system will be restarted so the changes can take effect";
                case MsiErrorCode.PatchTargetNotFound:
                    return
                        "The upgrade patch cannot be installed by the Windows Installer service because the program to be upgraded may be missing, or the upgrade patch may update a different version of the program. Verify that the program to be upgraded exists on your computer and that you have the correct upgrade patch";
                case MsiErrorCode.PatchPackageRejected:
                    return
                        "The patch package is not permitted by software restriction policy";
                case MsiErrorCode.InstallTransformRejected:
                    return
                        "One or more customizations are not permitted by software restriction policy";
                case MsiErrorCode.InstallRemoteProhibited:
                    return
                        "The Windows Installer does not permit installation from a Remote Desktop Connection";
                case MsiErrorCode.PatchRemovalUnsupported:
                    return
                        "Uninstallation of the patch package is not supported";
                case MsiErrorCode.UnknownPatch:
                    return
                        "The patch is not applied to this product";
                case MsiErrorCode.PatchNoSequence:
                    return
                        "No valid sequence could be found for the set of patches";
                case MsiErrorCode.PatchRemovalDisallowed:
                    return
                        "Patch removal was disallowed by policy";
                case MsiErrorCode.InvalidPatchXml:
                    return
                        "The XML patch data is invalid";
                case MsiErrorCode.PatchManagedAdvertisedProduct:
                    return
                        "Windows Installer does not permit patching of managed advertised products. At least one feature of the product must be installed before applying the patch";
                case MsiErrorCode.InstallServiceInSafeMode:
                    return
                        "Windows Installer is not accessible when the computer is in Safe Mode";
                case MsiErrorCode.RollbackDisabled:
                    return
                        "Multiple-package installations cannot run if rollback is disabled";
                case MsiErrorCode.InstallRejected:
                    return
                        "Installer is not supported on the current version of Windows";
                case MsiErrorCode.NeedsToReboot: return "Window installer has requested a reboot";
                // Fallback for codes without a case; it gives "Unknown MSI error", while Describe
                // still shows the numeric value so the code can be looked up.
                default: return "Unknown MSI error";
            }
        }


    }
}
