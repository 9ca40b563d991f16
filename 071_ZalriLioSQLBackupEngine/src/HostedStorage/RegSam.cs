namespace ZalriLio.SQLBackup.Engine.HostedStorage
{
    /// <summary>
    /// Registry key access rights (REGSAM) passed to RegOpenKeyEx: the access wanted, combined with
    /// the registry view (32- or 64-bit) to open.
    /// </summary>
    [System.Flags]
    public enum RegSam
    {
        QueryValue = 0x0001,
        SetValue = 0x0002,
        Wow6464Key = 0x0100,
        Wow6432Key = 0x0200
    }
}

namespace ZalriLio.SQLBackup.Engine.HostedStorage
{
    /// <summary>
    /// Registry value types passed to RegSetValueEx.
    /// </summary>
    public enum RegTypes
    {
        RegSz = 1
    }
}
