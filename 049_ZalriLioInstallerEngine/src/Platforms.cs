/*
 * Target processor architectures an MSI may be built for, with AnyCpu as fallback.
 */
namespace ZalriLio.InstallerEngine
{
    public enum Platforms
    {
        AnyCpu,
        x86,
        x64
    }
}
