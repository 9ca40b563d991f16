/*
 * Adds logging entries to a WinForms menu and keeps them in step with an ILoggingUIInterface.
 * AppendDefaultLoggingItemsToMenu builds a log-level submenu with four levels, plus items to
 * locate and open the log file, and inserts them with separators. It then syncs the menu with the
 * interface's current level. Every level change goes through ChangeLogLevel, which pushes the
 * level to the interface, relabels the submenu and enables the file items. The enable and relabel
 * helpers check for null, so ChangeLogLevel can run before the menu has been built.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Diagnostics;
using System.IO;

namespace ZalriLio.Shared.Controls.LoggingSystemMenu
{
    public sealed class LoggingHelpMenu
    {
        /// <summary>
        /// {0} receives the chosen item's text with ampersands removed: "&amp;Warning" gives
        /// "&amp;Minimum log levels : (Warning)", keeping M as the mnemonic.
        /// </summary>
        internal const string MinimumLoggingText = "&Minimum log levels : ({0})";

        internal readonly ILoggingUIInterface LoggingUiInterface;
        private readonly string m_ProductName;
        internal LoggingUiLevel LogLevels;

        private ToolStripMenuItem m_MenuItemCurrentLogFile;
        private ToolStripMenuItem m_MenuItemLocateLogFile;
        private ToolStripMenuItem m_MenuItemLogLevels;

        public LoggingHelpMenu(ILoggingUIInterface loggingUiInterface, string productName)
        {
            if (loggingUiInterface == null)
                throw new ArgumentNullException("loggingUiInterface");
            LoggingUiInterface = loggingUiInterface;
            m_ProductName = productName;
        }

        internal void ChangeLogLevel(LoggingUiLevel newLogLevels, string menuItemText)
        {
            var oldLogLevels = LogLevels;
            LogLevels = newLogLevels;
            // The interface is updated even when the level is unchanged; only the label update
            // depends on a change.
            LoggingUiInterface.UpdateLogLevels(LogLevels);
            if (oldLogLevels != LogLevels)
            {
                SetTextForLogLevels(string.Format(MinimumLoggingText, menuItemText.Replace("&", "")));
            }
            // The two file items are enabled only when the level's underlying value is nonzero.
            EnableCurrentLogFile((uint)LogLevels != 0);
            EnableLocateLogFile((uint)LogLevels != 0);
        }

        internal void LocateLogFile()
        {
            // Without a file logger, both file actions do nothing; the warning appears only when a
            // logger exists but a name or folder is missing.
            if (LoggingUiInterface.HasFileLogger)
            {
                var logFilePath = LoggingUiInterface.LogFolder;
                var logFileName = LoggingUiInterface.LogFileName;
                if (!String.IsNullOrEmpty(logFilePath) && !String.IsNullOrEmpty(logFileName))
                {
                    var file = Path.Combine(logFilePath, logFileName);
                    // Explorer's /n,/select switches open a new window with the file highlighted.
                    // The path is quoted so that spaces do not split it.
                    Process.Start("explorer", String.Format("/n,/select,\"{0}\"", file));
                }
                else
                {
                    NoCurrentLogFileWarning();
                }
            }
        }

        internal void OpenCurrentLogFile()
        {
            if (LoggingUiInterface.HasFileLogger)
            {
                // Process.Start on a file name opens it with its associated application.
                if (!String.IsNullOrEmpty(LoggingUiInterface.LogFileName))
                    Process.Start(LoggingUiInterface.LogFileName);
                else
                    NoCurrentLogFileWarning();
            }
        }

        private void NoCurrentLogFileWarning()
        {
            MessageBox.Show("No Current Log File", m_ProductName, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void AppendDefaultLoggingItemsToMenu(ToolStripMenuItem menuTarget, ToolStripMenuItem addAbove)
        {
            // Reset so the sync at the end compares against None and relabels the submenu when a
            // level is found.
            LogLevels = LoggingUiLevel.None;

            m_MenuItemLogLevels = new ToolStripMenuItem(string.Format(MinimumLoggingText, "No logging"));
            // Tag holds the level so one shared click handler serves all four items.
            var menuItemVerbose = new ToolStripMenuItem("&Verbose") { Tag = LoggingUiLevel.Verbose };
            menuItemVerbose.Click += MenuItemLogLevel_Click;

            var menuItemWarning = new ToolStripMenuItem("&Warning") { Tag = LoggingUiLevel.Warning };
            menuItemWarning.Click += MenuItemLogLevel_Click;

            var menuItemError = new ToolStripMenuItem("&Error") { Tag = LoggingUiLevel.Error };
            menuItemError.Click += MenuItemLogLevel_Click;

            var menuItemNone = new ToolStripMenuItem("&No logging") { Tag = LoggingUiLevel.None };
            menuItemNone.Click += MenuItemLogLevel_Click;

            m_MenuItemLogLevels.DropDownItems.AddRange(new ToolStripItem[] {
                menuItemVerbose,
                menuItemWarning,
                menuItemError,
                menuItemNone
                });

            m_MenuItemLocateLogFile = new ToolStripMenuItem("Locate &log files");
            m_MenuItemLocateLogFile.Click += delegate { LocateLogFile(); };
            // Both file items start disabled; only ChangeLogLevel enables them.
            m_MenuItemLocateLogFile.Enabled = false;

            m_MenuItemCurrentLogFile = new ToolStripMenuItem("&Open current log file");
            m_MenuItemCurrentLogFile.Click += delegate { OpenCurrentLogFile(); };
            m_MenuItemCurrentLogFile.Enabled = false;

            // add entries to the Tools menu
            var addIndex = menuTarget.DropDownItems.IndexOf(addAbove);

            // If addAbove is absent, the items are appended at the end with no trailing separator,
            // and a leading separator is added only if the menu already has items. If addAbove is
            // present, a leading separator is skipped when it is first or already follows a
            // separator.
            bool beforeSeparator = true;
            bool addAboveFound = true;
            if (addIndex == -1)
            {
                addIndex = menuTarget.DropDownItems.Count;
                addAboveFound = false;
                beforeSeparator = menuTarget.DropDownItems.Count > 0;
            }
            else
            {
                if (addIndex == 0)
                    beforeSeparator = false;
                else if (addIndex > 0)
                    if (menuTarget.DropDownItems[addIndex - 1] is ToolStripSeparator)
                        beforeSeparator = false;
            }
            if (addAboveFound)
            {
                // Everything is inserted at the same index in reverse, so with menu [Options,
                // Exit] and addAbove Exit the result is [Options, ---, levels, locate, current,
                // ---, Exit].
                menuTarget.DropDownItems.Insert(addIndex, new ToolStripSeparator());
            }
            menuTarget.DropDownItems.Insert(addIndex, m_MenuItemCurrentLogFile);
            menuTarget.DropDownItems.Insert(addIndex, m_MenuItemLocateLogFile);
            menuTarget.DropDownItems.Insert(addIndex, m_MenuItemLogLevels);
            if (beforeSeparator)
            {
                menuTarget.DropDownItems.Insert(addIndex, new ToolStripSeparator());
            }

            // Only Verbose, Warning and Error are synced. For any other level the submenu stays
            // labelled "No logging", the file items stay disabled and the interface is not
            // updated.
            if (LoggingUiInterface.LoggingUiLevel == LoggingUiLevel.Verbose)
            {
                ChangeLogLevel(LoggingUiInterface.LoggingUiLevel, menuItemVerbose.Text);
            }
            else if (LoggingUiInterface.LoggingUiLevel == LoggingUiLevel.Warning)
            {
                ChangeLogLevel(LoggingUiInterface.LoggingUiLevel, menuItemWarning.Text);
            }
            else if (LoggingUiInterface.LoggingUiLevel == LoggingUiLevel.Error)
            {
                ChangeLogLevel(LoggingUiInterface.LoggingUiLevel, menuItemError.Text);
            }
        }

        internal void EnableCurrentLogFile(bool enabled)
        {
            // The null check covers calls that arrive before AppendDefaultLoggingItemsToMenu has
            // created the item.
            if (m_MenuItemCurrentLogFile != null)
                m_MenuItemCurrentLogFile.Enabled = enabled;
        }

        internal void EnableLocateLogFile(bool enabled)
        {
            if (m_MenuItemLocateLogFile != null)
                m_MenuItemLocateLogFile.Enabled = enabled;
        }

        internal void SetTextForLogLevels(string text)
        {
            if (m_MenuItemLogLevels != null)
                m_MenuItemLogLevels.Text = text;
        }

        void MenuItemLogLevel_Click(object sender, EventArgs e)
        {
            var menuItem = sender as ToolStripMenuItem;
            if (menuItem == null) return;

            // Unboxes Tag directly, so it relies on the Tag set when the item was built; any other
            // Tag type would throw.
            var loggingUiLevel = (LoggingUiLevel)menuItem.Tag;
            ChangeLogLevel(loggingUiLevel, menuItem.Text);
        }
    }
}
