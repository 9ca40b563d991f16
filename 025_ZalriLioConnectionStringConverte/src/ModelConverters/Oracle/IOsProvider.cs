/*
 * Declares a true or false check for whether the given OSPlatform applies.
 */
using System.Runtime.InteropServices;

namespace ZalriLio.ConnectionStringConverter.ModelConverters.Oracle;

public interface IOsProvider
{
    bool IsOSPlatform(OSPlatform os);
}
