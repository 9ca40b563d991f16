/*
 * Declares processor architectures, with None as the zero default, and a finder that maps an
 * assembly name and architecture to a GAC location and enumerates assemblies untyped.
 */
using System.Collections.Generic;
using Microsoft.Win32;
using System.Collections;

namespace ZalriLio.Reflector.Tools
{
    public enum ProcessorArchitecture
    {
        None,
        X86,
        X64,
        Itanium,
        Arm
    }

    public interface IGacLocationFinder
    {
        string FindGacLocation(string assemblyName, ProcessorArchitecture processorArchitecture);
        IEnumerable Assemblies
        {
            get;
        }
    }
}
