/*
 * Turns a collection of formatting styles into one flat list of menu commands. The styles are
 * split into private, shared and embedded groups, and the list follows that order. Each group that
 * has styles becomes a heading command followed by one set-active-style command per style, and all
 * of those commands share one active-style tracker.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.Commands;
using Format.Engine.Styles;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.FormattingMenu;

internal sealed class CommandsFactory
{
    private readonly IActiveStyleTracker _activeStyleTracker;

    public CommandsFactory(IActiveStyleTracker activeStyleTracker) 
        => _activeStyleTracker = activeStyleTracker;

    public IList<ICommand> CreateCommands(ICollection<FormattingStyle> styles)
    {
        var styleGrouping = new StylesGrouper().Group(styles);
        // The padding character and the positional 5 shape all three heading strings, which
        // GetHeadings returns together as a tuple.
        var headingFormatter = new HeadingsDisplayFormatter(paddingCharacter: '─', 5);
        var (privateHeading, sharedHeading, embeddedHeading) = 
            headingFormatter.GetHeadings("Your Styles", "Shared Styles", "Zalrilio Styles");

        var commands = new List<ICommand>();
        commands.AddRange(GetHeadingCommands(privateHeading, styleGrouping.PrivateStyles));
        commands.AddRange(GetHeadingCommands(sharedHeading, styleGrouping.SharedStyles));
        commands.AddRange(GetHeadingCommands(embeddedHeading, styleGrouping.EmbeddedStyles));
        
        return commands;
    }

    /// <summary>
    /// An empty group yields nothing, so no heading appears without styles under it; AddRange
    /// enumerates this iterator at once.
    /// </summary>
    private IEnumerable<ICommand> GetHeadingCommands(string headingName, ICollection<FormattingStyle> styles)
    {
        if (styles.Any())
        {
            yield return new HeadingCommand(headingName);
            foreach (var style in styles)
            {
                yield return new SetActiveStyleCommand(_activeStyleTracker, style);
            }
        }
    }
}
