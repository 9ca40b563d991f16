/*
 * Turns one V1 style file into a V2 LayoutOptions. It loads the file with the old options loader,
 * maps it through StyleMigrator and marks the result as migrated. Any failure is logged and then
 * rethrown unchanged, so one bad file stops the caller's migration.
 */
using System;
using log4net;
using ZalriLio.SqlPrompt.Format.Layout;
using ZalriLio.SqlPrompt.Metadata.Logging;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace Format.Engine.Loader
{
    public class StyleFileMigrator
    {
        private static readonly ILog s_Log = LogService.GetLogger("StyleFileMigrator");

        public static Formatting.Options.LayoutOptions ConvertStyle(string file, string styleName)
        {
            try
            {
                s_Log.Info("Migrating V1 style as " + styleName + " from file " + file);
                LayoutOptions oldOptions = OptionsBase.LoadFile<LayoutOptions>(file);
                Formatting.Options.LayoutOptions converted = StyleMigrator.MigrateV1OptionsToV2(oldOptions, styleName);
                converted.IsMigratedStyle = true;
                return converted;
            }
            catch (Exception ex)
            {
                s_Log.Error("Failed migrating style", ex);
                throw;
            }
        }
    }
}
