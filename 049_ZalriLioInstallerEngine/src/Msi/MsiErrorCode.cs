/*
 * Names the uint result codes that Windows Installer calls return, so callers can compare a native
 * return value by name instead of by number. The values follow the Win32 and Windows Installer
 * error numbering.
 */
namespace ZalriLio.InstallerEngine.Msi
{
    public enum MsiErrorCode : uint
    {
        Success = 0,
        FileNotFound = 2,
        AccessDenied = 5,
        InvalidHandle = 6,
        NotEnoughMemory = 8,
        InvalidData = 13,
        OutOfMemory = 14,
        InvalidParameter = 87,
        OpenFailed = 110,
        DiskFull = 112,
        CallNotImplemented = 120,
        BadPathName = 161,
        NoData = 232,
        /// <summary>
        /// MoreData, 234, is the same number as NativeMsiMethods.ERROR_MORE_DATA. It is returned
        /// when a caller's buffer is too small for the value.
        /// </summary>
        MoreData = 234,
        NoMoreItems = 259,
        Directory = 267,
        FileInvalid = 1006,
        AppHelpBlock = 1259,
        InstallServiceFailure = 1601,
        InstallUserExit = 1602,
        InstallFailure = 1603,
        InstallSuspend = 1604,
        UnknownProduct = 1605,
        UnknownFeature = 1606,
        UnknownComponent = 1607,
        UnknownProperty = 1608,
        InvalidHandleState = 1609,
        BadConfiguration = 1610,
        IndexAbsent = 1611,
        InstallSourceAbsent = 1612,
        InstallPackageVersion = 1613,
        ProductUninstalled = 1614,
        BadQuerySyntax = 1615,
        InvalidField = 1616,
        InstallAlreadyRunning = 1618,
        InstallPackageOpenFailed = 1619,
        InstallPackageInvalid = 1620,
        InstallUiFailure = 1621,
        InstallLogFailure = 1622,
        InstallLanguageUnsupported = 1623,
        InstallTransformFailure = 1624,
        InstallPackageRejected = 1625,
        FunctionNotCalled = 1626,
        FunctionFailed = 1627,
        InvalidTable = 1628,
        DatatypeMismatch = 1629,
        UnsupportedType = 1630,
        CreateFailed = 1631,
        InstallTempUnwritable = 1632,
        InstallPlatformUnsupported = 1633,
        InstallNotused = 1634,
        PatchPackageOpenFailed = 1635,
        PatchPackageInvalid = 1636,
        PatchPackageUnsupported = 1637,
        ProductVersion = 1638,
        InvalidCommandLine = 1639,
        InstallRemoteDisallowed = 1640,
        /// <summary>
        /// SuccessRebootInitiated and NeedsToReboot are non-zero but report a completed install
        /// that needs a restart, so a test against Success alone does not catch them.
        /// </summary>
        SuccessRebootInitiated = 1641,
        PatchTargetNotFound = 1642,
        PatchPackageRejected = 1643,
        InstallTransformRejected = 1644,
        InstallRemoteProhibited = 1645,
        PatchRemovalUnsupported = 1646,
        UnknownPatch = 1647,
        PatchNoSequence = 1648,
        PatchRemovalDisallowed = 1649,
        InvalidPatchXml = 1650,
        PatchManagedAdvertisedProduct = 1651,
        InstallServiceInSafeMode = 1652,
        RollbackDisabled = 1653,
        InstallRejected = 1654,
        NeedsToReboot = 3010,
        /// <summary>
        /// The four ERROR_ names below are aliases that share a value with members above.
        /// Enum.ToString on such a value may return either name, while parsing either name gives
        /// the same number, and comparisons are unaffected.
        /// </summary>
        ERROR_SUCCESS = Success,
        ERROR_INSTALL_USEREXIT = InstallUserExit,
        ERROR_SUCCESS_REBOOT_INITIATED = SuccessRebootInitiated,
        ERROR_SUCCESS_REBOOT_REQUIRED = NeedsToReboot
    }
}
