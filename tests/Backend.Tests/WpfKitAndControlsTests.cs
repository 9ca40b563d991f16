using System;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Xunit;
using ZalriLio.SQL.Controls;
using ZalriLio.SQL.Shared;

namespace Backend.Tests
{
    // 070's Windows Forms controls, under Xvfb.
    public class WpfKitAndControlsTests
    {
        class Token : ICancellable
        {
            public volatile bool Cancelled;
            public StatusEventHandler Status { get; set; }
            public void CancelOperation() { Cancelled = true; }
        }

        static bool PumpUntil(Func<bool> done)
        {
            return SpinWait.SpinUntil(() => { Application.DoEvents(); return done(); }, 10000);
        }

        [Fact]
        public void SlideShowMovesOnWhenTheSlidesDurationEndsAndHoldsTheNextForItsOwn()
        {
            var show = new SlideShowControl { Size = new Size(40, 40) };
            show.Slides.Add(new Slide { Image = new Bitmap(8, 8), Duration = 100 });
            show.Slides.Add(new Slide { Image = new Bitmap(8, 8), Duration = 60000 });
            using (var form = new Form())
            {
                form.Controls.Add(show);
                form.Show();
                Assert.True(PumpUntil(() => show.SelectedSlideIndex == 1));
                Thread.Sleep(400);
                Application.DoEvents();
                Assert.Equal(1, show.SelectedSlideIndex);
            }
        }

        [Fact]
        public void ProgressDialogRunsShortWorkWithoutShowingItself()
        {
            using (var dialog = new ProgressDialog(true) { MaximumTimeWithoutDialog = 5000 })
            {
                bool ran = false;
                dialog.Run(new Token(), () => ran = true);
                Assert.True(ran);
                Assert.False(dialog.IsHandleCreated);
            }
        }

        [Fact]
        public void ProgressDialogCancelStopsTheWorkAndRethrowsItsCancellation()
        {
            var token = new Token();
            using (var dialog = new ProgressDialog(true) { MaximumTimeWithoutDialog = 50, MinimumTimeDialogIsShown = 0, CanceledText = "Stopped" })
            {
                dialog.Shown += delegate { dialog.Controls.OfType<Button>().Single().PerformClick(); };
                Assert.Throws<OperationCancelledException>(() => dialog.Run(token, () =>
                {
                    while (!token.Cancelled)
                        Thread.Sleep(10);
                    throw new OperationCancelledException();
                }));
                Assert.True(token.Cancelled);
                Assert.Contains(dialog.Controls.OfType<Label>(), l => l.Text == "Stopped");
            }
        }

        [Fact]
        public void InLineProgressBarHidesItselfWhenItsTasksFinish()
        {
            var bar = new InLineProgressBar();
            using (var form = new Form())
            {
                form.Controls.Add(bar);
                form.Show();
                bool ran = false;
                var tasks = new ProgressTasks();
                tasks.Add(new ProgressTask(() => ran = true, new Token()));
                bar.ExecuteTasks(tasks);
                Assert.True(PumpUntil(() => !bar.Visible));
                Assert.True(ran);
            }
        }

        // Two handlers on the finished event: each is told once the tasks end.
        [Fact]
        public void InLineProgressBarTellsEveryFinishedSubscriber()
        {
            var bar = new InLineProgressBar();
            using (var form = new Form())
            {
                form.Controls.Add(bar);
                form.Show();
                int told = 0;
                bar.WorkerThreadFinishedEvent += delegate { Interlocked.Increment(ref told); };
                bar.WorkerThreadFinishedEvent += delegate { Interlocked.Increment(ref told); };
                var tasks = new ProgressTasks();
                tasks.Add(new ProgressTask(() => { }, new Token()));
                bar.ExecuteTasks(tasks);
                Assert.True(PumpUntil(() => Volatile.Read(ref told) == 2));
            }
        }

        // A new slide has no image until one is given: the control paints it as empty.
        [Fact]
        public void SlideShowPaintsASlideThatHasNoImageYet()
        {
            var show = new SlideShowControl { Size = new Size(40, 40) };
            show.Slides.Add(new Slide());
            using (var form = new Form())
            {
                form.Controls.Add(show);
                form.Show();
                using (var bitmap = new Bitmap(40, 40))
                    show.DrawToBitmap(bitmap, new Rectangle(0, 0, 40, 40));
            }
        }

        class TwoLineBox : ZalriLio.Shared.Controls.TextBoxControls.ColoredTextBox
        {
            public override int LineCount => 2;
            protected override string GetLineText(int lineIndex) => lineIndex == 0 ? "ab" : lineIndex == 1 ? "cd" : null;
            public void Press(Keys key) => ProcessDialogKey(key);
        }

        // Right at the end of the last line and Left at the start of the first: the caret stays put.
        [Fact]
        public void ColoredTextBoxCaretStaysAtTheEndsOfTheText()
        {
            using (var form = new Form())
            {
                var box = new TwoLineBox { Size = new Size(200, 100) };
                form.Controls.Add(box);
                form.Show();
                box.MoveCaretPosition(1, 2, false, true);
                box.Press(Keys.Right);
                Assert.Equal(new[] { 1, 2 }, new[] { box.CaretLineIndex, box.CaretCharIndex });
                box.MoveCaretPosition(0, 0, false, true);
                box.Press(Keys.Left);
                Assert.Equal(new[] { 0, 0 }, new[] { box.CaretLineIndex, box.CaretCharIndex });
            }
        }
    }
}
