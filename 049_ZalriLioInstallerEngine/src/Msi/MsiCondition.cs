/*
 * The four possible results of evaluating a condition: false, true, none or error.
 */
namespace ZalriLio.InstallerEngine.Msi
{
    internal enum MsiCondition
    {
        False = 0,
        True = 1,
        None = 2,
        Error = 3
    }
}
