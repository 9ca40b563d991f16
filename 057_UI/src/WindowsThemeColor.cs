/// <summary>
/// The Windows XP colour scheme in use, as ProfilerUtilities.GetCurrentThemeColor reads it from the
/// theme manager's registry values; Office2003 when no Luna scheme is active.
/// </summary>
internal enum WindowsThemeColor
{
    LunaBlue,
    LunaOliveGreen,
    LunaSilver,
    Office2003
}
