using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Installer.Adapter;
using ZalriLio.Installer.Model.Interfaces.Actions;
using Xunit;

namespace Backend.Tests.Installer
{
    // The messages Windows Installer sends its external UI handler during an install; the
    // handler turns them into progress for the wizard and answers Cancel once asked to.
    public class MsiProgressTests
    {
        const uint Error = 0x01000000, FilesInUse = 0x05000000, ActionStart = 0x08000000, ActionData = 0x09000000, Progress = 0x0A000000, ProgressStart = 0x0C000000;
        const int Ok = 1, Cancel = 2, Ignore = 5;

        [Fact]
        public void InstallMessagesBecomeProgressUntilCancelled()
        {
            var updates = new List<UpdateProgressEventArgs>();
            var handler = new MsiUiHandler(new MsiProgressReporter(updates.Add));

            Assert.Equal(Ok, handler._OnExternalUI(IntPtr.Zero, ProgressStart, ""));
            Assert.Equal(Ok, handler._OnExternalUI(IntPtr.Zero, Progress, "1: 0 2: 1000 3: 0 4: 0"));
            Assert.Equal(Ok, handler._OnExternalUI(IntPtr.Zero, Progress, "1: 2 2: 250"));
            Assert.Equal(Ok, handler._OnExternalUI(IntPtr.Zero, Progress, "1: 2 2: 250"));
            Assert.Equal(50, updates.Last().ProgressPercent);

            Assert.Equal(Ignore, handler._OnExternalUI(IntPtr.Zero, FilesInUse, "setup.exe"));
            Assert.Equal(Ok, handler._OnExternalUI(IntPtr.Zero, Error, "Disk full"));
            Assert.Equal("Error: Disk full", updates.Last().Description);

            handler.Cancel();
            Assert.Equal(Cancel, handler._OnExternalUI(IntPtr.Zero, Progress, "1: 2 2: 250"));
            Assert.Equal(50, updates.Last().ProgressPercent);
        }

        [Fact]
        public void AnActionShowsItsCaptionAndEachOfItsDataMessagesAdvancesTheBar()
        {
            var updates = new List<UpdateProgressEventArgs>();
            var handler = new MsiUiHandler(new MsiProgressReporter(updates.Add));

            handler._OnExternalUI(IntPtr.Zero, ProgressStart, "");
            handler._OnExternalUI(IntPtr.Zero, Progress, "1: 0 2: 1000 3: 0 4: 0");
            handler._OnExternalUI(IntPtr.Zero, ActionStart, "Action 12:00:00: InstallFiles. Copying new files");
            Assert.Equal("Copying new files", updates.Last().Description);

            handler._OnExternalUI(IntPtr.Zero, Progress, "1: 1 2: 100 3: 1");
            handler._OnExternalUI(IntPtr.Zero, ActionData, "File: a.dll");
            handler._OnExternalUI(IntPtr.Zero, ActionData, "File: b.dll");
            Assert.Equal(20, updates.Last().ProgressPercent);

            // A new action counts no ticks for its data until it asks for them again.
            handler._OnExternalUI(IntPtr.Zero, ActionStart, "Action 12:00:01: WriteRegistryValues. Writing system registry values");
            handler._OnExternalUI(IntPtr.Zero, ActionData, "Key: Software");
            Assert.Equal(20, updates.Last().ProgressPercent);
        }

        [Fact]
        public void TicksBeforeTheTotalIsKnownAreNotCounted()
        {
            var updates = new List<UpdateProgressEventArgs>();
            var handler = new MsiUiHandler(new MsiProgressReporter(updates.Add));

            handler._OnExternalUI(IntPtr.Zero, Progress, "1: 2 2: 500");
            Assert.Empty(updates);
        }
    }
}
