using System;
using System.IO;

namespace ZalriLio.Vcs.Common.Generic.Hooks
{
    /// <summary>
    /// The hooks configurations every user has: the folder of the settings-folder files and the
    /// blank configuration (no commands), which a plain working folder is linked with.
    /// </summary>
    public static class GenericHooksConfigFiles
    {
        public static readonly IGenericHooksConfigFile Blank = new BlankHooksConfigFile();

        public static string DefaultConfigFileFolder =>
            Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "ZalriLio", "CommandLineHooks");

        /// <summary>
        /// Makes sure the settings folder exists, so the hooks list can be read and files added to it.
        /// </summary>
        public static void CreateDefaultConfigsIfMissing()
        {
            Directory.CreateDirectory(DefaultConfigFileFolder);
        }

        private sealed class BlankHooksConfigFile : IGenericHooksConfigFile
        {
            public string Name => "Blank";
        }
    }
}
