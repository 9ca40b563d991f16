/*
 * Groups the engine's enumerations for backup status, servers, jobs and processors. Most members
 * carry explicit numbers, so a member's value stays fixed if members are reordered or added. Where
 * numbers are left implicit, as in NetworkProtocol and ServiceState, each member takes the
 * previous value plus one. Two types, RecoveryModel and VerificationTypes, are marked Flags and
 * combine their members bitwise; the rest name single values.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
    #region Enums for DatabaseBackupStatus

    public enum ValidityRangeType
    {
        Invalid = 0,
        Valid = 1,
        Baffled = 2
    }

    public enum TriState
    {
        False = 0,
        True = 1,
        Partial = 2,
    }

    /// <summary>
    /// Unknown is zero, so HasFlag(RecoveryModel.Unknown) is true for every value and must be
    /// tested by equality instead; Simple | Full gives 0x03.
    /// </summary>
    [Flags]
    public enum RecoveryModel
    {
        Unknown = 0,
        Simple = 0x01,
        Full = 0x02,
        BulkLogged = 0x04
    }

    /// <summary>
    /// Members combine as bits: a checksum backup that is also verified is
    /// BackupOrRestoreWithChecksum | BackupWithVerify = 0x03, and None means no bit is set.
    /// </summary>
    [Flags]
    public enum VerificationTypes
    {
        None = 0x00,
        BackupOrRestoreWithChecksum = 0x01,
        BackupWithVerify = 0x02,
        RestoreWithCheckDb = 0x04
    }

    #endregion Enums for DatabaseBackupStatus
    #region Server

    /// <summary>
    /// Expired is zero, so an unassigned LicenseType field reads as Expired rather than None, which
    /// is 0x07.
    /// </summary>
    public enum LicenseType
    {
        Expired = 0x00,
        Trial = 0x01,
        Standard = 0x02,
        Professional = 0x03,
        Beta = 0x04,
        Lite = 0x05,
        ReadOnly = 0x06,
        None = 0x07,
    }

    public enum SqbdirError
    {
        Unknown = 0x00,
        Permissions = 0x01,
        SSAuthRestriction = 0x02,
    }

    internal enum ScheduleListEditActions
    {
        Unkown = 0,
        Add = 1,
        Delete = 2,
    }

    /// <summary>
    /// Every member has an explicit value and no two share one, so each number maps back to exactly
    /// one name; the values are listed in groups, not in numeric order.
    /// </summary>
    internal enum UtilityFunctionNumbers
    {
        ActivateLicense = 20,
        BackupPath = 13,
        GetAutoFileName = 5,

        CheckFolderRights = 999,
        CheckFileExists = 1001,
        GetHeaderDetails = 1002,
        IsFileEncrypted = 1003,
        TestPassword = 1004,
        GetBackupFilename = 1005,
        IsSqbFile = 1006,
        ValidateFilelist = 1007,
        TestNativeBackupFile = 1017,
        ValidateFolderName = 1018,

        GetFileBackupType = 1015,

        GetSettings = 1008,
        SetSettings = 1009,
        GetSetting = 1014,
        GetDatalogPath = 1012,
        GetBackupPath = 1013,

        GetActivationRequest = 1019,
        GetActivationRequestAllegedly = 19,
        ProcessActivationResponse = 1020,
        GetLicenseInfo = 1021,
        ExtendTrial = 1022,
        GetLog = 1031,

        CancelUpload = 1035,


        SetStringSetting = 1040,
        SetIntSetting = 1041,

        GetBackupSettingsNames = 1050,
        GetBackupSettingsValue = 1051,
        SaveBackupSetting = 1052,
        DeleteBackupSetting = 1053,
        BackupSettingExists = 1054,

        GetServiceApplicationUserName = 11,
        GetDllVersion = 30,
        GetServiceApplicationVersion = 1030,


        TestEmailServer = 1016,
        GetDefaultValue = 1060,
        DeactivateLicense = 1061,

        ParseBackupCommand = 1070,
        GetDiskSpaceUsage = 1075,

        CheckServiceStatus = 1080,
        TestHostedStorageAuthorization = 1081,

        GetServiceApplicationLogin = 9998,
        SetServiceApplicationLogin = 9999
    }

    public enum WindowsVersion
    {
        Unknown = 0,
        NT5_0 = 1,
        NT5_1 = 2,
        NT5_2 = 3,
        NT6 = 4
    }

    /// <summary>
    /// Values are distinct single bits with 0x02 unused, but the type is not marked Flags;
    /// default(ScheduleFrequencyType) is zero, which names no member.
    /// </summary>
    public enum ScheduleFrequencyType
    {
        Once = 0x00000001,
        Daily = 0x00000004,
        Weekly = 0x00000008,
        Monthly = 0x00000010,
        MonthlyRelative = 0x00000020,
        OnStartup = 0x00000040,
        OnIdle = 0x00000080,
    }

    public enum ScheduleSubdayFrequencyType
    {
        AtTime = 0x00000001,
        Seconds = 0x00000002,
        Minutes = 0x00000004,
        Hours = 0x00000008
    }

    public enum ScheduleFrequencyRelativeInterval
    {
        First = 0x00000001,
        Second = 0x00000002,
        Third = 0x00000004,
        Fourth = 0x00000008,
        Last = 0x00000010
    }

    /// <summary>
    /// Only AppleTalk is numbered and the rest follow it, so BanyanVines is 2 and Via is 8;
    /// inserting a member would shift every later value.
    /// </summary>
    public enum NetworkProtocol
    {
        NotSpecified = 0,
        AppleTalk = 1,
        BanyanVines,
        Multiprotocol,
        NamedPipes,
        NWLinkIpxSpx,
        SharedMemory,
        TcpIp,
        Via
    }

    /// <summary>
    /// Implicit numbering gives Running 1, Stopped 2, Starting 3 and Stopping 4, with Unknown as
    /// the zero default.
    /// </summary>
    public enum ServiceState
    {
        Unknown = 0,
        Running,
        Stopped,
        Starting,
        Stopping
    }

    public enum ServerServiceAccountUserType
    {
        LocalSystem = 0,
        LocalService = 1,
        NetworkService = 2,
        NotBuiltIn = 3,
    }
    #endregion Server

    #region Jobs

    /// <summary>
    /// Shares Failed 0, Succeeded 1, Cancelled 3 and Unknown 5 with JobStepOutcome, so a cast
    /// between the two keeps these names; the step outcome Retry (2) has no name here.
    /// </summary>
    public enum JobOutcome
    {
        Failed = 0,
        Succeeded = 1,
        Cancelled = 3,
        Unknown = 5
    }

    /// <summary>
    /// Numbering starts at 1, so the zero default names no status.
    /// </summary>
    public enum JobExecutionStatus
    {
        Executing = 1,
        WaitingForThread = 2,
        BetweenRetries = 3,
        Idle = 4,
        Suspended = 5,
        Obsolete = 6,
        PerformingCompletion = 7
    }

    public enum JobStepAction
    {
        QuitWithSuccess = 1,
        QuitWithFailure = 2,
        GotoNextStep = 3,
        GotoStep = 4,
    }

    public enum JobNotifyLevel
    {
        Never = 0,
        OnSuccess = 1,
        OnFailure = 2,
        OnCompletion = 3,
    }

    public enum JobStepOutcome
    {
        Failed = 0,
        Succeeded = 1,
        Retry = 2,
        Cancelled = 3,
        Unknown = 5,
    }

    internal enum JobActions
    {
        Unknown = 0,
        AddStep = 1,
        DeleteStep = 2,
        AddSchedule = 3,
        DeleteSchedule = 4
    }

    public enum SQLJobType
    {
        NoTarget = 0,
        LocalJob = 1,
        MultiserverJob = 2
    }

    #endregion Jobs

    #region Processes.

    /// <summary>
    /// Casting an integer outside the listed numbers still succeeds, but it yields an unnamed
    /// value, not Unknown.
    /// </summary>
    public enum ProcessorType
    {
        Unknown = 0,
        Intel386 = 386,
        Intel486 = 486,
        IntelPentium = 586,
        IntelIA64 = 2200,
        AMDX64 = 8664
    }
    #endregion Processes

}
