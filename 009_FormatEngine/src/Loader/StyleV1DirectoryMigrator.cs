/*
 * Carries V1 styles into the V2 style store. It looks for an old settings folder for major version
 * 7 and then 6, converts that folder's active style file and every named style in its Styles
 * subfolder, and saves them through StylesManager. It also reports which style should be active. A
 * converted named style that matches the old active one apart from its name is reused; otherwise
 * the active style is saved under a fixed name. Conversion errors from StyleFileMigrator propagate
 * out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using log4net;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Logging;

namespace Format.Engine.Loader
{
    public class StyleV1DirectoryMigrator
    {
        private readonly StylesManager m_StylesManager;
        private readonly IPathProvider m_PathProvider;
        private static readonly ILog s_Log = LogService.GetLogger("StylesManager");

        public StyleV1DirectoryMigrator(StylesManager stylesManager, IPathProvider pathProvider)
        {
            m_StylesManager = stylesManager;
            m_PathProvider = pathProvider;
        }

        public bool TryMigrateStylesV1ToV2(out string activeStyleName)
        {
            // The || short-circuits, so version 6 is tried only when version 7 has no old active
            // style file, and the out value comes from the last attempt that ran.
            return TryMigrateStylesFromMajorVersion(7, out activeStyleName) || TryMigrateStylesFromMajorVersion(6, out activeStyleName);
        }

        private bool TryMigrateStylesFromMajorVersion(int majorVersion, out string activeStyleName)
        {
            activeStyleName = null;
            string version = string.Format("SQL Prompt {0}", majorVersion);
            s_Log.Info(string.Format("Migrating Styles V1 to V2, trying {0}", version));
            // This runs before the existence check, so the V2 folder is created even when nothing
            // is migrated.
            m_StylesManager.EnsureV2StyleFolderExists();
            string settingsDir = m_PathProvider.GetSettingsPath(version);
            string oldActiveStyleFile = Path.Combine(settingsDir, "ZalriLio_SqlPrompt_Format_Layout_LayoutOptions.xml");
            // Without the active style file, the named styles are not looked at either.
            if (!File.Exists(oldActiveStyleFile))
            {
                s_Log.Info("Not migrating styles V1 as old active style does not exist: " + oldActiveStyleFile);
                return false;
            }
            s_Log.Info("Migrating V1 active style file: " + oldActiveStyleFile);
            Formatting.Options.LayoutOptions activeLayoutOptions = StyleFileMigrator.ConvertStyle(oldActiveStyleFile, "Active Style (old)");
            string oldNamedStylesDir = Path.Combine(settingsDir, "Styles");
            s_Log.Info("Migrating named styles from: " + oldNamedStylesDir);
            // ToList runs the lazy conversion now. A failing file therefore throws before any
            // style is saved, and the same list serves both the saving and the comparison below.
            List<Formatting.Options.LayoutOptions> namedStyles = ConvertStyleDirectory(oldNamedStylesDir).ToList();
            SaveAllStyles(namedStyles);
            // Takes the first match in file-listing order. For example, if "Compact (old)" equals
            // the active style, that name becomes active and the active style is not saved on its
            // own.
            Formatting.Options.LayoutOptions sameAssActiveStyle = namedStyles.FirstOrDefault(layoutOptions => LayoutOptionsEqualsWithoutName(layoutOptions, activeLayoutOptions));
            if (sameAssActiveStyle != null)
            {
                s_Log.Info("Style " + sameAssActiveStyle.Name + " is same as active style, will use this style instead");
                activeStyleName = sameAssActiveStyle.Name;
            }
            else
            {
                activeStyleName = "Active Style (old)";
                s_Log.Info("Saving active style " + activeStyleName);
                m_StylesManager.SaveStyle(activeLayoutOptions);
            }
            return true;
        }

        private void SaveAllStyles(IEnumerable<Formatting.Options.LayoutOptions> styles)
        {
            foreach (var style in styles)
            {
                s_Log.Info("Saving named style " + style.Name);
                m_StylesManager.SaveStyle(style);
            }
        }

        private IEnumerable<Formatting.Options.LayoutOptions> ConvertStyleDirectory(string styleDirectory)
        {
            // A missing Styles folder yields an empty sequence, so only the active style is
            // migrated.
            if (!Directory.Exists(styleDirectory)) yield break;
            string[] styleFiles = Directory.GetFiles(styleDirectory, "*.sqlpromptstyle", SearchOption.TopDirectoryOnly);
            s_Log.Info("Migrating V1 styles, count = " + styleFiles.Length);
            foreach (string styleFile in styleFiles)
            {
                // For example, "Compact.sqlpromptstyle" becomes the style name "Compact (old)".
                string name = Path.GetFileNameWithoutExtension(styleFile) + " (old)";
                var layoutOptions = StyleFileMigrator.ConvertStyle(styleFile, name);
                yield return layoutOptions;
            }
        }

        /// <summary>
        /// Name is cleared on what Clone() returns rather than on the passed objects, and Equals
        /// then decides. Two styles that differ only in name therefore count as equal.
        /// </summary>
        private static bool LayoutOptionsEqualsWithoutName(Formatting.Options.LayoutOptions layoutOptionsA, Formatting.Options.LayoutOptions layoutOptionsB)
        {
            layoutOptionsA = layoutOptionsA.Clone();
            layoutOptionsA.Name = null;
            layoutOptionsB = layoutOptionsB.Clone();
            layoutOptionsB.Name = null;
            return layoutOptionsA.Equals(layoutOptionsB);
        }
    }
}
