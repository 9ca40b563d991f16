extern alias MemoryTool;

using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using AppHost = MemoryTool::AppHost;
using ChildHost = MemoryTool::ChildHost;
using IMemoryRegionView = MemoryTool::IMemoryRegionView;
using ProcessSelector = MemoryTool::ProcessSelector;
using ToolMainForm = MemoryTool::MainForm;

namespace Backend.Tests.MemoryMapper
{
    /// <summary>
    /// The memory tool's window (055_part, programs/MemoryMapper) as AppHost wires it: the main
    /// form under the process selector, the mapper and its engine beside it.
    /// </summary>
    public class MemoryToolTests
    {
        [Fact]
        public void StartShowsTheMapWindowNotAttached()
        {
            using (AppHost app = new AppHost())
            {
                ToolMainForm form = MainFormOf(app);
                form.Show();
                Application.DoEvents();

                Assert.Equal("ZalriLio Memory Tool", form.Text);
                Assert.Equal(new[] { "&File", "&Settings" }, form.MainMenuStrip.Items.Cast<ToolStripItem>().Select(i => i.Text));
                Assert.Equal(new[] { "&Select process and map memory", "O&pen snapshot" }, MenuItems(form, "&File").Select(i => i.Text));
                Assert.Contains("Not Attatched", Strips(form).OfType<StatusStrip>().SelectMany(s => s.Items.Cast<ToolStripItem>()).Select(i => i.Text));
                form.Close();
            }
        }

        [Fact]
        public void MemoryInfoBeforeAnyMapKeepsItsPlaceholderAndSettingsOpensTheBox()
        {
            using (AppHost app = new AppHost())
            {
                ToolMainForm form = MainFormOf(app);
                form.Show();
                Application.DoEvents();

                // Opening the memory-info combo asks the engine host; nothing is attached yet.
                Control editor = Strips(form).SelectMany(s => s.Items.OfType<ToolStripControlHost>()).Single().Control;
                editor.Focus();
                Application.DoEvents();
                object items = PrivateField(form, "_memoryInfoEdit").GetType().GetProperty("Items", BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).GetValue(PrivateField(form, "_memoryInfoEdit"), null);
                Assert.Equal(new[] { "No information found" }, ((IEnumerable<DevExpress.XtraEditors.Controls.ImageComboBoxItem>)items).Select(i => i.Description));

                // Settings > Memory mapping opens the tool's box as a dialog.
                string seen = null;
                EventHandler closeWhenShown = null;
                closeWhenShown = (s, e) =>
                {
                    Form dialog = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f != form && f.Visible);
                    if (dialog == null) return;
                    Application.Idle -= closeWhenShown;
                    seen = dialog.Text + "|" + string.Join("|", dialog.Controls.OfType<Label>().Select(l => l.Text).Take(1));
                    dialog.Controls.OfType<Button>().Single().PerformClick();
                };
                Application.Idle += closeWhenShown;
                MenuItems(form, "&Settings").Single(i => i.Text == "&Memory mapping").PerformClick();
                Assert.Equal("About|ZalriLio Memory Tool", seen);
                form.Close();
            }
        }

        [Fact]
        public void OpenSnapshotClosesTheWindow()
        {
            using (AppHost app = new AppHost())
            {
                ToolMainForm form = MainFormOf(app);
                form.Show();
                Application.DoEvents();

                // This version reads no snapshot file: the menu item's handler closes the window.
                MenuItems(form, "&File").Single(i => i.Text == "O&pen snapshot").PerformClick();
                Application.DoEvents();
                Assert.False(form.Visible);
            }
        }

        [Fact]
        public void ADialogUnderTheProcessSelectorReachesTheMapWindowBesideIt()
        {
            using (AppHost app = new AppHost())
            {
                // Joined the way SelectProcess joins its dialog: a scope on the selector's host.
                ChildHost selectorHost = (ChildHost)PrivateField(PrivateField(app, "processSelector"), "childHost");
                MapViewClient dialog = new MapViewClient();
                using (selectorHost.AddChildScope(dialog))
                {
                    Assert.Same(MainFormOf(app), dialog.Host.GetService(typeof(IMemoryRegionView)));
                }
            }
        }

        [MemoryTool::Provider]
        [MemoryTool::PermitService(typeof(IMemoryRegionView))]
        private sealed class MapViewClient
        {
            [MemoryTool::RouterName]
            private ChildHost host = new ChildHost("Map view client");

            public ChildHost Host { get { return host; } }
        }

        private static ToolMainForm MainFormOf(AppHost app)
        {
            return (ToolMainForm)PrivateField(PrivateField(app, "processSelector"), "mainForm");
        }

        private static object PrivateField(object owner, string name)
        {
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        private static IEnumerable<ToolStrip> Strips(Control parent)
        {
            foreach (Control child in parent.Controls)
            {
                if (child is ToolStrip) yield return (ToolStrip)child;
                foreach (ToolStrip strip in Strips(child)) yield return strip;
            }
        }

        private static IEnumerable<ToolStripItem> MenuItems(Form form, string menu)
        {
            return ((ToolStripMenuItem)form.MainMenuStrip.Items.Cast<ToolStripItem>().Single(i => i.Text == menu)).DropDownItems.OfType<ToolStripMenuItem>();
        }
    }
}
