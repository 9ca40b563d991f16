using System;
using Format.Engine.Formatting.Options;

namespace Format.Engine.Styles
{
    /// <summary>
    /// Where a style comes from. Only built-in styles are reported by name.
    /// </summary>
    public enum StyleSource
    {
        User,
        BuiltIn
    }

    /// <summary>
    /// Whether a style is the user's own or shared with the team. Every status other than
    /// Private counts as shared.
    /// </summary>
    public enum StyleStatus
    {
        Private,
        Shared
    }

    /// <summary>
    /// A named formatting style: the layout it applies, with the Id that tells apart two styles
    /// of the same name.
    /// </summary>
    public sealed class FormattingStyle
    {
        public FormattingStyle(Guid id, string name, LayoutOptions layoutOptions, StyleSource source, StyleStatus status)
        {
            Id = id;
            Name = name;
            LayoutOptions = layoutOptions;
            Source = source;
            Status = status;
        }

        public Guid Id { get; }

        public string Name { get; }

        public LayoutOptions LayoutOptions { get; }

        public StyleSource Source { get; }

        public StyleStatus Status { get; }
    }

    /// <summary>
    /// The style that formatting uses now; the style menu reads and sets it.
    /// </summary>
    public interface IActiveStyleTracker
    {
        FormattingStyle GetActiveStyle();

        void SetActiveStyle(FormattingStyle style);
    }
}
