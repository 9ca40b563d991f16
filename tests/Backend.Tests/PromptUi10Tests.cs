using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Xunit;
using ZalriLio.SQLPrompt.CommonUI.Forms.CandidateList.ToolTips;

namespace Backend.Tests
{
    /// <summary>
    /// Issue 19, job 6 (completion list): the list's tip panel, the one piece of the candidate
    /// list that builds. The list itself (CandidateList, CandidateListBox) can't compile: its
    /// engine (083's PromptEngineEmulator) and its box's lexer version are in no file.
    /// </summary>
    public class PromptUi10Tests
    {
        [Fact]
        public void ATipShowsItsHelpAndEmptyHelpBecomesAWholeEmptyDocument()
        {
            using (var tip = new ToolTipContents())
            {
                tip.Html = "<html><head><title>Column Picker</title></head><body width=\"300\" height=\"80\">" +
                           "<p>Press <b>Space</b> to tick a column.</p></body></html>";
                var text = (RichTextBox)typeof(ToolTipContents).GetField("_richTextBox", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(tip);
                Assert.Contains("Press Space to tick a column.", text.Text);
                Assert.Equal(new Size(300, 80), tip.GetPreferredSize(Size.Empty));

                // Empty help is replaced by a whole empty document, which converts to a 0 x 0 tip
                // (bare "" would fail to convert and leave the old help showing).
                tip.Html = "";
                Assert.StartsWith("<html>", tip.Html);
                Assert.Equal(Size.Empty, tip.GetPreferredSize(Size.Empty));
                Assert.DoesNotContain("Press", text.Text);
            }
        }
    }
}
