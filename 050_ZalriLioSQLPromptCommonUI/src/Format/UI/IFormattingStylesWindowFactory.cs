using System.Windows;

namespace Format.UI
{
    /// <summary>
    /// Written from its caller (ShowFormatStylesOptionsCommand): makes the formatting styles
    /// window for the query text given; the caller centres it and shows it modally.
    /// </summary>
    public interface IFormattingStylesWindowFactory
    {
        Window Create(string currentQueryText);
    }
}
