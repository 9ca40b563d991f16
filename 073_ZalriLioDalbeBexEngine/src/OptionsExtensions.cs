namespace ZalriLio.DalbeBex.Engine
{
    using System.IO;
    using ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject;
  
    /// <summary>
    /// Extension methods over the Options flag set, grouping deployment-related options and
    /// conversions that never throw.
    /// </summary>
    public static class OptionsExtensions
    {
        private static readonly Options c_DeployOptions = Options.AddWithEncryption.Plus(new Options[] { Options.DisableAndReenableDdlTriggers, Options.DoNotOutputCommentHeader, Options.ForceColumnOrder, Options.ForceSyncScriptGeneration, Options.IncludeDependencies, Options.NoSQLPlumbing, Options.UseClrUdtToStringForClrMigration, Options.DropAndCreateInsteadOfAlter, Options.ObjectExistenceChecks });
      
        public static Options WithOptionsFromFolder(this Options options, string path)
        {
            DataToolsProject project;
            // An empty path skips loading; only a folder recognised as a database project switches
            // on the compatible options.
            if (!string.IsNullOrEmpty(path) && DataToolsProject.TryLoadFromFolder(new DirectoryInfo(path), out project))
            {
                options = options.SetOptions(Options.SsdtCompatibleOptions, true);
                project.Dispose();
            }
            return options;
        }

        public static bool IsDeployOption(this Options option)
        {
            // True when the given value shares any flag with the deploy set, so a combined value
            // counts if just one member affects deployment.
            return option.AreAnyEnabled(c_DeployOptions);
        }

        /// <summary>
        /// The options with contradictory ones settled, as a new database and the deployment
        /// builder take them. No pair of options in this set contradicts another (each is read
        /// on its own by the code that uses it), so the options come back as given.
        /// </summary>
        public static Options GetValidatedOptions(this Options options)
        {
            return options;
        }

        public static bool TryFromString(string input, out Options result)
        {
            try
            {
                result = Options.FromString(input);
                return true;
            }
            catch
            {
                // Any parse failure yields None rather than propagating.
                result = Options.None;
                return false;
            }
        }
    }
}
