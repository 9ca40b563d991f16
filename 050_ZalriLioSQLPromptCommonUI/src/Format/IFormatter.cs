using System.Collections.Generic;
using System.Threading;
using Format.Engine.Formatting;
using Format.Engine.Formatting.Options;

namespace Format.Engine
{
    /// <summary>
    /// The layout engine's entry as the add-in's commands take it (FormatSqlCommand, Refactor). Written
    /// from the callers: it lays a script out with a style's options through 009's SqlFormatter.
    /// </summary>
    public interface IFormatter
    {
        /// <summary>
        /// The laid-out script, or null when the script doesn't parse (errors then says where).
        /// </summary>
        string Format(string script, LayoutOptions options, CancellationToken cancellationToken, out IList<FormatError> errors);
    }

    public sealed class Formatter : IFormatter
    {
        public string Format(string script, LayoutOptions options, CancellationToken cancellationToken, out IList<FormatError> errors)
        {
            var writer = new ScriptWriter();
            new SqlFormatter(options).Format(script, writer, cancellationToken, out errors);
            return errors.Count == 0 ? writer.GetScript() : null;
        }
    }
}
