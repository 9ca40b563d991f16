/*
 * Reports the machine architecture from PROCESSOR_ARCHITEW6432: unset or empty gives X86, IA64 and
 * AMD64 map to their values, and any other text gives MSIL.
 */
using System;

namespace ZalriLio.Reflector.Tools
{
    public class MachineArchitectureFinder
    {
        public static ProcessorArchitecture GetMachineArchitecture()
        {
            string architecture = Environment.GetEnvironmentVariable("PROCESSOR_ARCHITEW6432");
            if ((architecture == null) || (architecture.Length == 0))
                return ProcessorArchitecture.X86;

            switch (architecture)
            {
                case "IA64":
                    return ProcessorArchitecture.IA64;
                case "AMD64":
                    return ProcessorArchitecture.Amd64;
                // Matching is case-sensitive, so 'amd64' lands here.
                default:
                    return ProcessorArchitecture.MSIL;
            }
        }
    }
}
