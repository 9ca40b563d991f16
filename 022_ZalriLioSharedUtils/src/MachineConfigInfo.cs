using System;

namespace ZalriLio.Shared.Utils
{
    /// <summary>
    /// Facts about the machine the code runs on.
    /// </summary>
    public static class MachineConfig
    {
        /// <summary>
        /// The number of processors the process can use.
        /// </summary>
        public static int NumberOfProcessors
        {
            get { return Environment.ProcessorCount; }
        }
    }
}
