using System.Collections.Generic;
using System.IO;

namespace ZalriLio.SqlPrompt.Engine.Script
{
    /// <summary>
    /// Provides methods to perform transformations on a script in a host IDE.
    /// </summary>
    public interface IScriptProvider
    {
        /// <summary>
        /// Gets the index base used when addressing lines in the script.
        /// </summary>
        /// <value>The index base of lines.</value>
        int LineIndexBase { get; }

        /// <summary>
        /// Gets the index base used when addressing the character position in a line in the script.
        /// </summary>
        /// <value>The index base used when addressing the character position in a line in the script.</value>
        int ColumnIndexBase { get; }

        /// <summary>
        /// Gets the number of lines in the script. An empty script will have one line.
        /// </summary>
        /// <value>The number of lines in the script.</value>
        int LineCount { get; }

        /// <summary>
        /// Gets the position of the last character in the script
        /// </summary>
        CaretPosition EndPosition { get; }

        /// <summary>
        /// Gets the text of a line in the script.
        /// </summary>
        /// <param name="lineIndex">Index of the line.</param>
        /// <returns>The text of the line.</returns>
        string GetLineText(int lineIndex);

        /// <summary>
        /// Gets the text of the script between a start and end position in the script
        /// </summary>
        string GetText(CaretPosition start, CaretPosition end);

        /// <summary>
        /// Returns the text from the beginning of the line containing the position to the position given
        /// </summary>
        string GetLineTextToPosition(CaretPosition position);

        /// <summary>
        /// Returns the number of chars in the line
        /// </summary>
        int GetLineLength(int lineIndex);

        /// <summary>
        /// Applies the changes expected of the specified fragments.
        /// </summary>
        void ApplyChanges(ICompletionFragments fragments);

        /// <summary>
        /// Return reader for the Scripting Text between the positions specified
        /// </summary>
        TextReader GetReader(CaretPosition start, CaretPosition end);

        /// <summary>
        /// Return reader for Text under the position specified.
        /// </summary>
        TextReader GetReader(CaretPosition start);

        /// <summary>
        /// Return reader for whole Scripting Text.
        /// </summary>
        TextReader GetReader();

        /// <summary>
        /// Returns the index of the given position
        /// </summary>
        int IndexFromPosition(CaretPosition position);

        /// <summary>
        /// Returns a caret position from an index in the text
        /// </summary>
        CaretPosition PositionFromIndex(int index);

        /// <summary>
        /// Gets the indicies of all the line-breaks in the given string.
        /// </summary>
        /// <param name="text">The string to scan for line-breaks.</param>
        /// <returns>The indicies of all the line-breaks found.</returns>
        IEnumerable<int> GetStringLineBreaks(string text);
    }
}
