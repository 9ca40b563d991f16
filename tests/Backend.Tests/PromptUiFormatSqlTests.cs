using System;
using System.Linq;
using System.Threading;
using Format.Engine;
using Format.Engine.Styles;
using Xunit;
using ZalriLio.SqlPrompt.Engine.Refactor;
using ZalriLio.SqlPrompt.Metadata.Script;
using LayoutOptions = Format.Engine.Formatting.Options.LayoutOptions;

namespace Backend.Tests
{
    /// <summary>
    /// Format SQL's refactoring, as Refactor.LayOutSql takes it from the refactor engine
    /// (the style's other format actions are in no file, so the layout alone runs), on a query window's
    /// script. FormatSqlCommand, LayOutSql and the runner take the editor window interface, whose
    /// IFocusableWindow names WPF's Window: under Mono no class or proxy of it loads (TypeLoadException;
    /// a proxy crashes the runtime), so they are followed through the code, not run here.
    /// </summary>
    public class PromptUiFormatSqlTests
    {
        static IRefactoring Layout()
        {
            var style = new FormattingStyle(Guid.NewGuid(), "Commas first", new LayoutOptions { IndentListItems = true, PlaceCommasBeforeListItems = true }, StyleSource.User, StyleStatus.Private);
            var tracker = new ActiveStyleTracker(style);
            Assert.Empty(RefactorEngine.GetFormatSqlActions(null, null, null, new Formatter(), tracker));
            return RefactorEngine.GetLayoutRefactoring(new Formatter(), tracker).Single().Refactoring;
        }

        [Fact]
        public void TheScriptIsLaidOutWithTheActiveStyleAndAScriptThatDoesNotParseIsLeftWithItsErrorMarked()
        {
            var rewrite = Assert.Single(Layout().GetRewrites(new StringScriptProvider("select a,   b,c from t"), CancellationToken.None, out var errors));
            Assert.Empty(errors);
            Assert.Equal((0, 22), (rewrite.Start, rewrite.Length));
            Assert.Equal(string.Join(Environment.NewLine, "select a", "   ,b", "   ,c", "from t"), rewrite.Replacement);

            var rewrites = Layout().GetRewrites(new StringScriptProvider("select 1\nselect from where"), CancellationToken.None, out errors);
            Assert.Empty(rewrites);
            var error = Assert.Single(errors);
            Assert.Equal(1, error.Area.Start.Line);
            Assert.Contains("from", error.Message);
        }
    }
}
