/*
 * Lists the kinds of check a condition can make, covering files, registry values, OS version, .NET
 * and upgrade codes, each with a fixed explicit number and None as zero.
 */
using System;

namespace ZalriLio.InstallerEngine.InstallShield
{
    [Serializable]
    public enum ConditionType
    {
        None = 0,
        File = 1,
        FileVersion = 2,
        RegistryExists = 3,
        RegistryExact = 4,
        OSVersion = 5,
        RunningUnderDOTNet = 6,
        FileDate = 7,
        FileInPath = 8,
        RegistryValueGreaterThan = 9,
        RegistryValueLessThan = 10,
        RegistryVsix = 11,
        FileVersionOrNotExists = 12,
        UpgradeCode = 13,
        MultipleRegistryExists = 14
    }
}
