using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Xunit;
using ZalriLio.Shared.Controls;
using ZalriLio.Shared.Controls.SQL.SQLLexer;
using ZalriLio.Shared.Controls.UI;
using Legacy = ZalriLio.Legacy.ProgressTasks;

namespace Backend.Tests.SharedControls
{
    // Windows Forms under Mono (and Xvfb): one class, so the forms are not made on parallel threads.
    public class SharedControlsTests
    {
        private static Bitmap MakeLogo()
        {
            var logo = new Bitmap(200, 60);
            using (var g = Graphics.FromImage(logo))
            {
                g.Clear(Color.SteelBlue);
                g.FillEllipse(Brushes.Gold, 10, 10, 40, 40);
            }
            return logo;
        }

        [Fact]
        public void SplashScreenShowsProductAndCanBeCaptured()
        {
            using (var logo = MakeLogo())
            using (var splash = SplashScreen.ShowSplashScreen(logo, SystemIcons.Application, "Back end",
                       "(c) Back end authors", new Version(1, 2, 3)))
            {
                Assert.True(splash.Visible);
                var texts = splash.Controls.OfType<Label>().Select(l => l.Text).ToList();
                Assert.Contains("Back end 1.2.3", texts);
                Assert.Contains("(c) Back end authors", texts);

                var path = Path.Combine(Path.GetTempPath(), "backend-splash.png");
                for (var i = 0; i < 20; i++)
                {
                    Application.DoEvents();
                }
                using (var shot = new Bitmap(splash.Width, splash.Height))
                {
                    using (var g = Graphics.FromImage(shot))
                    {
                        g.CopyFromScreen(splash.Location, Point.Empty, shot.Size);
                    }
                    shot.Save(path, ImageFormat.Png);
                    // The logo is zoomed into the picture box at the top of the splash.
                    Assert.Equal(Color.SteelBlue.ToArgb(), shot.GetPixel(splash.Width / 2, 80).ToArgb());
                }
                Assert.True(new FileInfo(path).Length > 0);
                splash.Close();
            }
        }

        [Fact]
        public void AboutBoxShowsSerialAndRefusesActivatedProductWithoutOne()
        {
            using (var logo = MakeLogo())
            using (var parent = new Form())
            {
                string seen = null;
                EventHandler closeWhenShown = null;
                closeWhenShown = (s, e) =>
                {
                    var dialog = Application.OpenForms.OfType<Form>().FirstOrDefault(f => f != parent && f.Visible);
                    if (dialog == null) return;
                    Application.Idle -= closeWhenShown;
                    seen = string.Join("|", dialog.Controls.OfType<Label>().Select(l => l.Text));
                    dialog.Controls.OfType<Button>().Single().PerformClick();
                };
                Application.Idle += closeWhenShown;
                AboutBox.ShowAboutBoxDialog(parent, "Back end", "(c) Back end authors", new Version(2, 0), true,
                    "123-456", "Standard", SystemIcons.Application, logo, null, null);
                Assert.Equal("Back end 2.0|(c) Back end authors|Standard" + Environment.NewLine + "Serial number: 123-456", seen);

                Assert.Throws<ArgumentException>(() => AboutBox.ShowAboutBoxDialog(parent, "Back end", "(c)",
                    new Version(2, 0), true, "", "Standard", null, logo, null, null));
            }
        }

        [Fact]
        public void FindFormRaisesFindWithTypedTextAndHidesInsteadOfClosing()
        {
            using (var form = new ZalriLio.Shared.Controls.FindForm())
            {
                string found = null;
                form.Find += (s, e) => found = form.FindText;
                form.ShowFindForm();

                var textBox = (TextBox)form.Controls.Find("m_FindTextBox", true).Single();
                var findNext = (Button)form.Controls.Find("m_FindNext", true).Single();
                textBox.Text = "";
                Assert.False(findNext.Enabled);
                textBox.Text = "select";
                ((RadioButton)form.Controls.Find("m_Up", true).Single()).Checked = true;
                ((CheckBox)form.Controls.Find("m_MatchCase", true).Single()).Checked = true;
                findNext.PerformClick();

                Assert.Equal("select", found);
                Assert.Equal(RichTextBoxFinds.MatchCase | RichTextBoxFinds.Reverse, form.Finds);
                form.Close();
                Assert.False(form.Visible);
                Assert.False(form.IsDisposed);
            }
        }

        [Fact]
        public void ColorLexerColoursKeywordsStringsAndComments()
        {
            var tokens = new EnumerableColorLexer("SELECT 'a' -- note\nFROM t").ToList();

            Assert.Equal("SELECT 'a' -- note\nFROM t", string.Concat(tokens.Select(t => t.Text)));
            Assert.Equal(Color.Blue, tokens.Single(t => t.Text == "SELECT").Color);
            Assert.Equal(Color.OrangeRed, tokens.Single(t => t.Text == "'a'").Color);
            Assert.Equal(Color.Green, tokens.Single(t => t.Text.StartsWith("--")).Color);
            Assert.Equal(Color.Blue, tokens.Single(t => t.Text == "FROM").Color);
        }

        [Fact]
        public void ColorLexerColoursAMixedCaseSystemProcedureAsAProcedure()
        {
            var tokens = new EnumerableColorLexer("EXEC sp_MSget_min_seqno").ToList();

            Assert.Equal(Color.DarkRed, tokens.Single(t => t.Text == "sp_MSget_min_seqno").Color);
        }
        private sealed class CopyWork : Legacy.ICancellable
        {
            public Legacy.StatusEventHandler Status { get; set; }
            public void CancelOperation() { }

            public void Copy()
            {
                var tracker = new Legacy.ProgressPercentageTracker(this) { Message = "Copying", LowerLimit = 0, UpperLimit = 2 };
                tracker.Increment();
                tracker.Increment();
            }

            public void Fail()
            {
                throw new InvalidOperationException("Disk full");
            }
        }

        [Fact]
        public void ProgressDialogRunsTasksAndShowsWhyAFailedOneStopped()
        {
            var work = new CopyWork();
            using (var dialog = new ProgressDialogEx { TitleRunning = "Copying", TitleSuccess = "Copied", AutoQuitDialogBox = true })
            {
                var tasks = new List<Legacy.ProgressTask> { new Legacy.ProgressTask(work.Copy, work) { TaskName = "Copy" }, new Legacy.ProgressTask { TaskName = "Done" } };
                dialog.SetTasks(tasks);
                Assert.Equal(Legacy.ProgressExecResult.OK, dialog.Run());
                Assert.Equal("Copied", dialog.Text);
                Assert.Equal(DialogResult.OK, dialog.DialogResult);
                Assert.All(tasks, t => Assert.Equal(Legacy.PROGRESS_TASK_ITEM.FINISHED, t.State));
            }

            // A failed task leaves the dialog open on its details until the user closes it.
            using (var dialog = new ProgressDialogEx { TitleAborted = "Copy failed", AutoQuitDialogBox = true })
            {
                Exception seen = null;
                dialog.WorkerThreadExceptionEvent += (s, e) => seen = e.WorkerException;
                var failing = new Legacy.ProgressTask(work.Fail, work) { TaskName = "Copy" };
                dialog.SetTasks(new List<Legacy.ProgressTask> { failing });
                EventHandler closeWhenStopped = null;
                closeWhenStopped = (s, e) =>
                {
                    if (dialog.Text != "Copy failed") return;
                    Application.Idle -= closeWhenStopped;
                    ((Button)dialog.Controls.Find("m_Button", true).Single()).PerformClick();
                };
                Application.Idle += closeWhenStopped;
                Assert.Equal(Legacy.ProgressExecResult.Error, dialog.Run());
                Assert.Equal("Disk full", seen.Message);
                Assert.Equal("Disk full", dialog.Controls.Find("m_Details", true).Single().Text);
                Assert.Equal(Legacy.PROGRESS_TASK_ITEM.ABORTED, failing.State);
                Assert.Equal(DialogResult.Abort, dialog.DialogResult);
            }
        }
        [Fact]
        public void HelpPageHtmlBecomesRtfWithItsTitleAndSize()
        {
            string title;
            Size size;
            var rtf = ZalriLio.Shared.Controls.InteractiveHelp.ConvertHtml2Rtf.Html2Rtf.ConvertHtml2Rtf(
                "<html><head><title>Filters</title></head><body width=\"320\" height=\"200\">" +
                "<p>Use <b>Filter</b> {rules}:</p><ul><li>tables</li></ul></body></html>", out title, out size);
            Assert.Equal("Filters", title);
            Assert.Equal(new Size(320, 200), size);
            Assert.Contains(@"{\b Filter}", rtf);
            Assert.Contains(@"\{rules\}", rtf);
            using (var box = new RichTextBox())
            {
                box.Rtf = rtf;
                Assert.Contains("Use Filter {rules}:", box.Text);
                Assert.Contains("tables", box.Text);
            }

            // Markup that is not well formed is refused.
            Assert.Throws<ArgumentException>(() => ZalriLio.Shared.Controls.InteractiveHelp.ConvertHtml2Rtf.Html2Rtf.ConvertHtml2Rtf(
                "<html><body><p>open", out title, out size));
        }

        private sealed class LinkParameterHelpSystem : ZalriLio.Shared.Controls.Help.HelpSystem
        {
            public void Customize(ZalriLio.Shared.Controls.InteractiveHelp.AnchorHelpRequest request, string linkParameters)
            {
                CustomizeHelpRequest(request, linkParameters);
            }
        }

        // Help link parameters that end with the width keyword and no value keep the default width.
        [Fact]
        public void HelpLinkParametersEndingInTheWidthKeywordKeepTheDefaultWidth()
        {
            using (var anchor = new Label())
            {
                var request = new ZalriLio.Shared.Controls.InteractiveHelp.AnchorHelpRequest(null, "topic", anchor, null);
                new LinkParameterHelpSystem().Customize(request, "height=250 width");
                Assert.Equal(new Size(300, 250), request.DefaultSize);
            }
        }
    }
}
