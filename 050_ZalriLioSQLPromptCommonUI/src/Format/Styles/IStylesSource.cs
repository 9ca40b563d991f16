using System;
using System.Collections.Generic;

namespace Format.Engine.Styles.Loading
{
    /// <summary>
    /// The formatting styles there are now: the style menu lists them and the bulk formatter
    /// finds the chosen one by Id.
    /// </summary>
    public interface IStylesSource
    {
        IEnumerable<FormattingStyle> GetStyles();

        FormattingStyle GetStyle(Guid id);
    }
}
