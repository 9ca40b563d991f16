extern alias CompareProgram;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using Microsoft.Win32;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.ComparisonInterfaces.Deployment;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.Common;
using ZalriLio.SQLToolsUI.ProjectConfiguration;
using ZalriLio.SQLToolsUI.Synchronization;
using Message = ZalriLio.DalbeBex.Engine.Message;
using ZalriLio.SQLToolsUI.ProjectConfiguration.Options;
using ZalriLio.SQLToolsUI.StringFilter;
using Xunit;

namespace Backend.Tests
{
    /// <summary>The SQL tools UI (087): the recent files lists, the project options, the project filter, the review page's groups, the sync tool runner and script name, the backup pages and the file location control's keys.</summary>
    public class SqlToolsUiTests
    {
        [Fact]
        public void RecentFilesPutTheLatestFirstWithoutRepeatsAndKeepNine()
        {
            var files = new RecentScriptedFileList();
            for (int i = 1; i <= 10; i++)
                files.Add("f" + i + ".sql");
            Assert.Equal(RecentScriptedFileList.MaxEntries, files.Count);
            Assert.Equal("f10.sql", files[0]);
            Assert.DoesNotContain("f1.sql", files);

            files.Add("f5.sql");
            Assert.Equal(9, files.Count);
            Assert.Equal(new[] { "f5.sql", "f10.sql", "f9.sql" }, files.Take(3));
        }

        [Fact]
        public void ARecentFileAddedAgainReplacesEveryStoredCopyOfIt()
        {
            string a = Path.GetTempFileName(), b = Path.GetTempFileName();
            try
            {
                Registry.SetValue(RecentFiles.Full, "File0", a);
                Registry.SetValue(RecentFiles.Full, "File1", b);
                Registry.SetValue(RecentFiles.Full, "File2", b);
                var files = new RecentFiles();

                files.AddNewMRUFileNameEx(b);

                Assert.Equal(new[] { b, a }, files.GetMRUFileNamesEx());
            }
            finally
            {
                Registry.CurrentUser.DeleteSubKeyTree(RecentFiles.Key, false);
                File.Delete(a);
                File.Delete(b);
            }
        }

        [Fact]
        public void TheFileLocationControlTakesALowerCaseMnemonicAndLeavesShiftRightToTheTextBox()
        {
            using (var control = new FileLocation { PathLabel = "&location:" })
            {
                var msg = new System.Windows.Forms.Message();
                Assert.True(control.ProcessKey(ref msg, Keys.Alt | Keys.L));

                TextBox box = control.Controls.Cast<Control>().SelectMany(c => c.Controls.OfType<TextBox>()).First();
                box.Text = "abcd";
                box.Select(0, 1);
                var shiftRight = new KeyEventArgs(Keys.Shift | Keys.Right);
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(box, new object[] { shiftRight });
                Assert.False(shiftRight.Handled);
                Assert.Equal(1, box.SelectionLength);
            }
        }

        [Fact]
        public void RestoreDefaultsCopiesTheStandardValuesByIdentifierInOneBatch()
        {
            var options = new List<IOption> { new Option("IgnoreFillFactor", false), new Option("NoTransactions", true) };
            var controller = new OptionController { Options = options };
            controller.StandardDefaults = new List<IOption> { new Option("IgnoreFillFactor", true) };
            var events = new List<string>();
            controller.StartingUpdate += (s, e) => events.Add("start");
            controller.OptionChanged += (s, e) => events.Add(((IOption)s).Identifier);
            controller.FinishedUpdate += (s, e) => events.Add("end");

            controller.RestoreDefaults();

            Assert.Equal(new[] { "start", "IgnoreFillFactor", "end" }, events);
            Assert.Equal(new object[] { true, true }, options.Select(o => o.Value));
            controller.FilterPhrase = "trans";
            Assert.Equal(new[] { "NoTransactions" }, controller.FilteredOptions.Select(o => o.Identifier));
        }

        // The review page's grouping by object when no message names an object: one catch-all group.
        [Fact]
        public void GroupingByObjectPutsMessagesWithNoObjectInOneGroup()
        {
            var messages = new[] { new Message("Note", (IDatabaseObject)null, WarningSeverity.Low, "first"), new Message("Note", (IDatabaseObject)null, WarningSeverity.Low, "second") };

            var groups = new SummaryGroupList(messages, SummaryGroupBy.Object);

            Assert.Equal(new[] { 2 }, groups.Select(g => g.Count));
        }

        // A sync tool that writes much to its error output still ends; Stop after the end does nothing.
        [Fact]
        public void ASyncRunWithMuchErrorOutputEndsAndStopAfterItDoesNothing()
        {
            string tool = Path.Combine(Path.GetTempPath(), "sync-" + Guid.NewGuid().ToString("N") + ".sh");
            File.WriteAllText(tool, "#!/bin/sh\nhead -c 200000 /dev/zero | tr '\\0' w >&2\n");
            Process.Start("chmod", "+x " + tool).WaitForExit();
            var runner = new SyncProcessRunner();
            var ended = new ManualResetEvent(false);
            runner.ProcessExited += code => ended.Set();
            try
            {
                runner.Start(tool, "shop.ctproj");
                Assert.True(ended.WaitOne(TimeSpan.FromSeconds(30)), "the run never ended");
                Assert.False(runner.IsRunning);
                runner.Stop();
            }
            finally
            {
                if (!ended.WaitOne(0))
                    runner.Stop();
                File.Delete(tool);
            }
        }

        [Fact]
        public void ThePasswordFormEmptiedOfFilesDecryptsNothing()
        {
            CompareProgram::CompareTools.Program.Configure();
            using (var form = new BackupPasswordForm())
            {
                form.BackupFiles = new List<string> { "one.sqb", "two.sqb" };
                form.BackupFiles = null;
                // Decrypt walks the file list against the password list, which is now empty.
                typeof(BackupPasswordForm).GetMethod("DecryptButtonClick", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(form, new object[] { null, EventArgs.Empty });
                Assert.Empty(form.BackupFiles);
                Assert.Empty(form.Passwords);
            }
        }

        [Fact]
        public void TheBackupSetGridTakesTabButLetsOtherKeysThrough()
        {
            CompareProgram::CompareTools.Program.Configure();
            using (var page = new DataSourceBackup())
            {
                var grid = (Control)typeof(DataSourceBackup).GetField("m_BackupSetGrid", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(page);
                MethodInfo processCmdKey = grid.GetType().GetMethod("ProcessCmdKey", BindingFlags.Instance | BindingFlags.NonPublic);
                Func<Keys, bool> press = key => (bool)processCmdKey.Invoke(grid, new object[] { new System.Windows.Forms.Message(), key });

                Assert.True(press(Keys.Tab));
                Assert.Same(grid, page.ActiveControl);
                Assert.False(press(Keys.Insert));
                Assert.False(press(Keys.M));
                Assert.False(press(Keys.Right));
            }
        }

        [Fact]
        public void AFilterWordEqualToAnIndexedWordFindsItAndTheWordsItBegins()
        {
            var filter = new Filter<string>(new[] { "apple", "banana", "bananas cherry" });
            Assert.Equal(new[] { 1, 2 }, filter.IndexesForFilterPhrase("banana"));
        }

        [Fact]
        public void TheSyncScriptsNameIsCutFromBothDatabaseNamesWhenTheFolderLeavesTooLittleRoom()
        {
            CompareProgram::CompareTools.Program.Configure();
            var options = ApplicationConfiguration.SavedApplicationOptions;
            FieldInfo location = typeof(ApplicationOptions).GetField("autoSaveSyncScriptLocation", BindingFlags.NonPublic | BindingFlags.Instance);
            object oldLocation = location.GetValue(options);
            IController oldController = ApplicationConfiguration.Controller;
            var project = new Project { DataSource1 = new LiveDatabaseSource { ServerName = "s1", DatabaseName = "Orders" }, DataSource2 = new LiveDatabaseSource { ServerName = "s2", DatabaseName = "Shop" } };
            var controller = new CompareProgram::CompareTools.CompareController(new CompareProgram::CompareTools.CompareProject(project));
            // 232 + "s1.Orders-s2.Shop-yyyyMMdd-HHmm.sql" is 267: 8 too many, more than "Orders" holds.
            string folder = Path.DirectorySeparatorChar + new string('d', 230) + Path.DirectorySeparatorChar;
            try
            {
                location.SetValue(options, folder);
                ApplicationConfiguration.Controller = controller;
                FileInfo script = SynchronizationWizardExecutor.GetDefaultAutoSaveFile();
                Assert.StartsWith(folder + "s1.-s2.Sh-", script.FullName);
                Assert.Equal(259, script.FullName.Length);
            }
            finally
            {
                if (ApplicationConfiguration.Controller == controller)
                    ApplicationConfiguration.Controller = oldController;
                if ((string)location.GetValue(options) == folder)
                    location.SetValue(options, oldLocation);
                controller.Dispose();
            }
        }

        private sealed class RecentFiles : MRU_RecentFilesList
        {
            public const string Key = @"Software\ZalriLio\Backend.Tests\RecentFiles";
            public const string Full = @"HKEY_CURRENT_USER\" + Key;
            public RecentFiles() : base(4, Full, Key, "File{0}") { }
        }

        private sealed class FileLocation : SpecifyFileLocationControl
        {
            public bool ProcessKey(ref System.Windows.Forms.Message msg, Keys keys) { return ProcessCmdKey(ref msg, keys); }
        }

        private sealed class Option : IOption
        {
            private object m_Value;
            public Option(string identifier, object value) { Identifier = identifier; m_Value = value; }
            public string Identifier { get; }
            public object Value
            {
                get { return m_Value; }
                set { m_Value = value; ValueChanged?.Invoke(this, EventArgs.Empty); }
            }
            public event EventHandler ValueChanged;
        }
    }
}
