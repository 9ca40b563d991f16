using System;
using System.Linq;
using Format.Engine.Styles;
using Xunit;
using ZalriLio.SQLPrompt.CommonUI.Commands.FormattingMenu;
using ZalriLio.SqlPrompt.Metadata.Commands;

namespace Backend.Tests.SqlPrompt
{
    /// <summary>
    /// The editor add-in's UI: the formatting styles menu, one heading per non-empty
    /// group and one command per style that makes it the active one.
    /// </summary>
    public class FormattingMenuTests
    {
        private sealed class Tracker : IActiveStyleTracker
        {
            public FormattingStyle Active;
            public FormattingStyle GetActiveStyle() => Active;
            public void SetActiveStyle(FormattingStyle style) => Active = style;
        }

        [Fact]
        public void StyleMenuGroupsStylesUnderHeadingsAndTicksTheOneChosen()
        {
            var mine = new FormattingStyle(Guid.NewGuid(), "Mine", null, StyleSource.User, StyleStatus.Private);
            var builtIn = new FormattingStyle(Guid.NewGuid(), "Default", null, StyleSource.BuiltIn, StyleStatus.Private);
            var tracker = new Tracker { Active = builtIn };

            var commands = new CommandsFactory(tracker).CreateCommands(new[] { builtIn, mine });

            // No shared styles, so no "Shared Styles" heading; the user's group comes first.
            Assert.Equal(new[] { "Your Styles", "Mine", "Zalrilio Styles", "Default" },
                         commands.Select(c => c.Caption.Trim('─', ' ')));
            Assert.Equal(CommandStatus.Visible, commands[0].Status);
            Assert.False(commands[1].Status.HasFlag(CommandStatus.Checked));
            Assert.True(commands[3].Status.HasFlag(CommandStatus.Checked));

            commands[1].Execute();
            Assert.Same(mine, tracker.Active);
            Assert.True(commands[1].Status.HasFlag(CommandStatus.Checked | CommandStatus.Enabled | CommandStatus.Visible));
            Assert.False(commands[3].Status.HasFlag(CommandStatus.Checked));
        }
    }
}
