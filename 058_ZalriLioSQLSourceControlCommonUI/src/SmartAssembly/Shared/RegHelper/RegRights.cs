namespace SmartAssembly.Shared.RegHelper
{
    // From WinNT.h and winreg.h
    public enum RegRights
    {
        Read = 0x20019,
        Write = 0x20006,
        /// <summary>
        /// ReadWrite is Read combined with Write: 0x20019 | 0x20006 = 0x2001F.
        /// </summary>
        ReadWrite = 0x2001F
    }
}
