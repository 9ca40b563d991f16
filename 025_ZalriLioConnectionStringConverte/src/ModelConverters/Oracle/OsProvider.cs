/*
 * Answers operating-system checks by passing the platform straight to
 * RuntimeInformation.IsOSPlatform, behind the IOsProvider interface.
 */
using System.Runtime.InteropServices;

namespace ZalriLio.ConnectionStringConverter.ModelConverters.Oracle;

internal sealed class OsProvider : IOsProvider
{
    public bool IsOSPlatform(OSPlatform os)
    {
        return RuntimeInformation.IsOSPlatform(os);
    }
}
