using System;
using System.IO;
using System.Linq;
using System.Threading;
using Format.Engine;
using Format.Engine.Loader;
using Format.Engine.Styles;
using Xunit;
using ZalriLio.SqlPrompt.Engine.Refactor;
using ZalriLio.SqlPrompt.Metadata.Commands;
using ZalriLio.SqlPrompt.Metadata.Script;
using ZalriLio.SqlPrompt.Options.UI;
using ZalriLio.SQLPrompt.CommonUI.Commands.FormattingMenu;
using LayoutOptions = Format.Engine.Formatting.Options.LayoutOptions;

namespace Backend.Tests
{
    /// <summary>
    /// The active style. The styles window (through the Styles page) names it in the UI
    /// options; Format SQL's layout reads it through the tracker as 019's BaseConnect builds it, and the
    /// style menu sets that name. The window and FormatSqlCommand are WPF-bound (see PromptUiFormatSqlTests).
    /// </summary>
    [Collection("v1 options")]
    public class PromptUiActiveStyleTests : IDisposable
    {
        private readonly string m_Folder = Path.Combine(Path.GetTempPath(), "styles-" + Guid.NewGuid().ToString("N"));

        public void Dispose()
        {
            if (Directory.Exists(m_Folder)) Directory.Delete(m_Folder, true);
        }

        [Fact]
        public void FormatSqlUsesTheStyleTheOptionsNameAndTheStyleMenuSetsThatName()
        {
            var styles = new StylesManager(m_Folder);
            var team = styles.CloneStyle("Team", styles.GetStyle("Default"));
            team.IndentListItems = true;
            team.PlaceCommasBeforeListItems = true;
            styles.SaveStyle(team);
            var options = ZalriLio.SqlPrompt.Metadata.Options.OptionsBase.CreateInstance<UIOptions>();
            var source = new ZalriLio.SQLPrompt.CommonPackageCommands.StylesSource(styles);
            var tracker = new ActiveStyleTracker(new FormattingStyle(Guid.Empty, "Default", new LayoutOptions(), StyleSource.BuiltIn, StyleStatus.Private), options, source);

            // What the styles window's "Set as active" leaves in the options.
            options.FormatterActiveStyleName = "Team";
            var layout = RefactorEngine.GetLayoutRefactoring(new Formatter(), tracker).Single().Refactoring;
            var rewrite = Assert.Single(layout.GetRewrites(new StringScriptProvider("select a,   b,c from t"), CancellationToken.None, out var errors));
            Assert.Empty(errors);
            Assert.Equal(string.Join(Environment.NewLine, "select a", "   ,b", "   ,c", "from t"), rewrite.Replacement);

            // A name no style has (its file deleted): the style formatting had stays.
            options.FormatterActiveStyleName = "Gone";
            Assert.Equal("Team", tracker.GetActiveStyle().Name);

            // The style menu's entry for the built-in Default names it in the options.
            var builtIn = source.GetStyles().Single(style => style.Name == "Default");
            var entry = new CommandsFactory(tracker).CreateCommands(new[] { builtIn }).Single(c => c.Caption == "Default");
            entry.Execute();
            Assert.Equal("Default", options.FormatterActiveStyleName);
            Assert.True(entry.Status.HasFlag(CommandStatus.Checked));
        }
    }
}
