/*
 * Holds two const strings in braced GUID text form, which the compiler inlines into each use.
 */
namespace ZalriLio.LicenceGuids
{
    internal static class Guids
    {
        internal const string c_Blob = "{00000000-0000-0000-0000-000000000001}";
        internal const string c_Guid = "{00000000-0000-0000-0000-000000000002}";
    }
}
