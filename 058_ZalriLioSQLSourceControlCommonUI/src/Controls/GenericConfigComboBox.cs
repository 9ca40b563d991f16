/*
 * A combo box listing command-line hook config files. When the working folder set through
 * LocalFolder holds CommandLineHooks.xml, an entry for that file sits at index 0. After it come
 * entries for the .xml files (any letter case) in the default config folder, skipping
 * Template.xml. Changing LocalFolder adds, replaces or removes the folder entry and moves the
 * selection. The earlier non-folder selection is kept in m_SavedSelection and restored when the
 * folder file disappears. RefreshCommandLineHooksComboList rebuilds the whole list and reselects
 * the previous entry by full path, then by config name. Files that fail to load are logged and
 * left out.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.Vcs.Common.Generic.Hooks;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    internal sealed class GenericConfigComboBox : ComboBox
    {
        /// <summary>
        /// Matched against the bare file name with the default, case-sensitive string comparison.
        /// </summary>
        private readonly IEnumerable<string> m_IgnoredConfigFileNames = new[] { "Template.xml" };
        private static readonly ILogger s_Logger = LogManager.GetLogger<GenericConfigComboBox>();

        private string m_LocalHooksPath;
        private ConfigFileComboEntry m_SavedSelection;

        /// <summary>
        /// Null when nothing is selected.
        /// </summary>
        internal ConfigFileComboEntry SelectedConfigFile => (ConfigFileComboEntry) SelectedItem;

        private ConfigFileInFolderComboEntry FileInFolderEntry
        {
            get => Items.OfType<ConfigFileInFolderComboEntry>().FirstOrDefault();
            // Replaces the entry at its current index so it keeps its top position; only used once
            // an entry exists.
            set => Items[Items.IndexOf(FileInFolderEntry)] = value;
        }

        internal string LocalFolder
        {
            set
            {
                var oldLocalPath = m_LocalHooksPath;
                try
                {
                    // Path.Combine throws ArgumentException (or ArgumentNullException, a subclass)
                    // for a null or invalid folder; the empty path then fails File.Exists, so any
                    // folder entry is removed.
                    m_LocalHooksPath = Path.Combine(value, "CommandLineHooks.xml");
                }
                catch (ArgumentException)
                {
                    m_LocalHooksPath = string.Empty;
                }

                // Setting the same folder again causes no reload.
                if (m_LocalHooksPath != oldLocalPath)
                    RefreshLocalConfig();
            }
        }
        
        internal bool ValidConfigSelected => SelectedItem is ConfigFileComboEntry;

        private void RefreshLocalConfig()
        {
            // Captured first, because the branches below change the selection.
            var selectedItemWasFromTheFolder = SelectedConfigFile is ConfigFileInFolderComboEntry;

            if (File.Exists(m_LocalHooksPath))
            {
                // Saved only when the folder entry is not already selected, so refreshing twice
                // does not overwrite the remembered selection with the folder entry.
                m_SavedSelection = SelectedConfigFile is ConfigFileInFolderComboEntry ? m_SavedSelection : SelectedConfigFile;
                AddOrRefreshHooksInFolder();

                // Becomes null if the folder file failed to load and no entry was added.
                SelectedItem = FileInFolderEntry;
            }
            else if (FileInFolderEntry != null)
            {
                Items.Remove(FileInFolderEntry);
                // The saved selection comes back only if the removed folder entry was the one
                // selected.
                SelectedItem = selectedItemWasFromTheFolder ? m_SavedSelection : SelectedItem;
            }
        }

        internal void RefreshCommandLineHooksComboList()
        {
            var before = SelectedConfigFile;
            // Clearing also drops the folder entry, so it is re-added first to keep it at index 0.
            Items.Clear();

            if (File.Exists(m_LocalHooksPath))
                AddOrRefreshHooksInFolder();

            var appDataFolder = GenericHooksConfigFiles.DefaultConfigFileFolder;
            if (Directory.Exists(appDataFolder))
            {
                foreach (var filename in Directory.GetFiles(appDataFolder).Where(file => file.EndsWith(".xml", StringComparison.InvariantCultureIgnoreCase)))
                    AddConfigToComboList(filename);
            }

            // Entry objects are recreated after Clear, so the old selection is found again by
            // comparing values, not references.
            if (before != null && !TrySelectingByFilePath(before.Fullpath))
                TrySelectingByName(before.ConfigFile.Name);
        }

        private bool TrySelectingByFilePath(string fullPath)
        {
            var selectedConfig = Items.OfType<ConfigFileComboEntry>()
                .FirstOrDefault(item => item.Fullpath == fullPath);
            if (selectedConfig != null)
            {
                SelectedItem = selectedConfig;
                return true;
            }

            return false;
        }

        internal void TrySelectingByName(string hooksName)
        {
            var selectedConfig = Items.OfType<ConfigFileComboEntry>()
                .FirstOrDefault(item => item.ConfigFile.Name == hooksName);
            if (selectedConfig != null)
                SelectedItem = selectedConfig;
        }

        private void AddOrRefreshHooksInFolder()
        {
            try
            {
                // Each call builds a new entry, which re-reads the file from disk.
                if (FileInFolderEntry == null)
                    Items.Insert(0, new ConfigFileInFolderComboEntry(m_LocalHooksPath));
                else
                    FileInFolderEntry = new ConfigFileInFolderComboEntry(m_LocalHooksPath);
            }
            catch (Exception e)
            {
                s_Logger.Warn(e, "Failed to load one of the command line config files {0}", m_LocalHooksPath);
            }
        }

        private void AddConfigToComboList(string filename)
        {
            if (m_IgnoredConfigFileNames.Contains(Path.GetFileName(filename)))
                return;

            try
            {
                Items.Add(new ConfigFileComboEntry(filename));
            }
            catch (Exception e)
            {
                s_Logger.Warn(e, "Failed to load one of the command line config files {0}", filename);
            }
        }

        /// <summary>
        /// Reads and parses the config file in its constructor; read errors reach the caller, which
        /// logs them.
        /// </summary>
        internal class ConfigFileComboEntry
        {
            public string Filename { get; private set; }
            public string Fullpath { get; }
            public IGenericHooksConfigFile ConfigFile { get; }

            public ConfigFileComboEntry(string fullpath)
            {
                Fullpath = fullpath;
                Filename = Path.GetFileName(fullpath);
                ConfigFile = GenericHooksConfig.ReadFile(Fullpath);
            }

            /// <summary>
            /// The text shown in the combo is the config's Name, not the file name.
            /// </summary>
            public override string ToString() => ConfigFile.Name;
        }

        internal class ConfigFileInFolderComboEntry : ConfigFileComboEntry
        {
            public ConfigFileInFolderComboEntry(string fullpath) : base(fullpath) { }

            public override string ToString() => ConfigFile.Name + " (in the working folder)";
        }
    }
}
