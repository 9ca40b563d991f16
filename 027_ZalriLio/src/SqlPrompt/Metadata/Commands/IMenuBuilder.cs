/*
 * Defines a fluent menu builder in which every method returns an IMenuBuilder. Additions,
 * deletions, positioning and submenu calls can therefore be chained in one expression.
 */
using System.Drawing;

namespace ZalriLio.SqlPrompt.Metadata.Commands
{
    /// <summary>
    /// Takes a builder and returns one. A sequence of builder calls can thus be packaged as a
    /// single value and passed to BuildUsing.
    /// </summary>
    public delegate IMenuBuilder MenuBuildDirector(IMenuBuilder builder);

    public interface IMenuBuilder
    {
        IMenuBuilder AddCommand(string commandName, Image image = null);
        IMenuBuilder DeleteCommand(string commandName);
        IMenuBuilder DeleteSubmenu(string submenuCaption);
        IMenuBuilder BeginSubmenu(string caption, string name);
        IMenuBuilder EndSubmenu();
        IMenuBuilder AddSeparator();
        IMenuBuilder WithSeparatorBefore();
        IMenuBuilder Before(int position);
        IMenuBuilder After(int position);
        IMenuBuilder Before(string commandName);
        IMenuBuilder After(string commandName);
        IMenuBuilder AtStart();
        IMenuBuilder AtEnd();
        IMenuBuilder BuildUsing(MenuBuildDirector director);
    }
}
