using System.ComponentModel;
using System.Collections.Generic;
using System;
using System.Diagnostics.CodeAnalysis;
using System.IO;

namespace ZalriLio.SqlPrompt.Engine.Script
{
    /// <summary>
    /// Provides the core, position agnostic methods a ScriptProvider needs to expose
    /// </summary>
    public interface IScriptProviderCommon : ISynchronizeInvoke, IDisposable
    {
        /// <summary>
        /// How many lines the script consists of
        /// </summary>
        int LineCount { get; }

        /// <summary>
        /// Retrieves the text of a given line.
        /// </summary>
        /// <param name="lineIndex">Line to get text of</param>
        /// <returns></returns>
        string GetLineText(int lineIndex);

        /// <summary>
        /// Gets the length of a given line.
        /// </summary>
        /// <param name="lineIndex">Line to get length of</param>
        /// <returns></returns>
        int GetLineLength(int lineIndex);

        /// <summary>
        /// Replace the text between the given points with a fragment.
        /// </summary>
        /// <param name="fragments">Fragment to be inserted into the text area</param>
        /// <remarks>May raise a scriptchanged event</remarks>
        void ApplyChange(ICompletionFragment fragments);

        /// <summary>
        /// Gets a <see cref="System.IO.TextReader"/> which will read the current document text.
        /// </summary>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Return", Justification = "Original code")]
        TextReader GetReader();

        /// <summary>
        /// Gets a list of what positions a line break occurs in the supplied string
        /// </summary>
        /// <param name="text">String containing <see cref="System.Environment.NewLine"/></param>
        /// <returns>List of positions in index terms, with the first one always being 0.</returns>
        IEnumerable<int> GetStringLineBreaks(string text);

        /// <summary>
        /// Converts from a two-dimensional position into the same in a different format
        /// </summary>
        /// <param name="position">Position to convert</param>
        /// <returns>Position in index form</returns>
        int IndexFromPosition(CaretPosition position);

        /// <summary>
        /// Converts from a single dimensional position into a set of line and character positions
        /// </summary>
        /// <param name="index">Position to convert</param>
        /// <returns>Position in caret form</returns>
        CaretPosition PositionFromIndex(int index);

        /// <summary>
        /// Raised when the script changes from somewhere
        /// </summary>
        event EventHandler<ScriptChangeEventArgs> ScriptChanged;
    }

    /// <summary>
    /// Provides indexes.
    /// </summary>
    public interface IScriptProviderIndexed : IScriptProvider<int>
    {
        /// <summary>
        /// Converts from a range of coordinates into an index
        /// </summary>
        /// <param name="position">Position to convert</param>
        /// <returns>Position in index terms</returns>
        int ReifyPosition(CaretPosition position);
    }

    /// <summary>
    /// Provides access to text adapters between a custom position, and text.
    /// </summary>
    public interface IScriptProvider<CaretPosition> : IScriptProviderCommon where CaretPosition : struct, IComparable<CaretPosition>, IEquatable<CaretPosition>
    {
        /// <summary>
        /// Gets the end point of this script.
        /// </summary>
        CaretPosition EndPosition { get; }

        /// <summary>
        /// Reads text between two provided points.
        /// </summary>
        /// <param name="start">Start position</param>
        /// <param name="end">End Position</param>
        /// <returns>Text as requested</returns>
        string GetText(CaretPosition start, CaretPosition end);

        /// <summary>
        /// Reads all the text up to a given position, including any previous lines.
        /// </summary>
        /// <param name="position">Position to read up to.</param>
        /// <returns>Text as requested</returns>
        string GetLineTextToPosition(CaretPosition position);

        /// <summary>
        /// Gets a <see cref="System.IO.TextReader"/> which will read up to the document text between the two supplied points.
        /// </summary>
        /// <param name="start">Start position</param>
        /// <param name="end">End Position</param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Return", Justification = "Original code")]
        TextReader GetReader(CaretPosition start, CaretPosition end);

        /// <summary>
        /// Gets a <see cref="System.IO.TextReader"/> which will read the document text from the supplied point to the end.
        /// </summary>
        /// <param name="start"></param>
        /// <returns></returns>
        [SuppressMessage("Microsoft.Naming", "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "Return", Justification = "Original code")]
        TextReader GetReader(CaretPosition start);
    }
}
