using System;
using ZalriLio.SqlPrompt.Metadata.CompletionFragment;

namespace ZalriLio.SqlPrompt.Metadata.Script
{
    /// <summary>
    /// Gives line and index access to the edited script; dispose it to release the script source.
    /// </summary>
    public interface IScriptProvider : IDisposable
    {
        /// <summary>
        /// Raised after the script text changes, which makes any cached indexes or positions stale.
        /// </summary>
        event EventHandler<ScriptChangeEventArgs> ScriptChanged;

	    int LineCount { get; }
	    CaretPosition EndPosition { get; }

        /// <summary>
        /// An index to the end of the script. This should be used to
        /// determine whether a positional object is within the script.
        /// </summary>
        int EndIndex { get; }
        /// <summary>
        /// Start and end are flat indexes; end can be at most EndIndex.
        /// </summary>
        string GetText(int start, int end);
	    string GetText(CaretPosition start, CaretPosition end);
        /// <summary>
        /// lineIndex is zero-based and must be below LineCount.
        /// </summary>
        string GetLineText(int lineIndex);
        int GetLineLength(int lineIndex);

        /// <summary>
        /// Converts a <see cref="CaretPosition"/> to an index into the positional representation of the script
        /// </summary>
        /// <param name="position">A position in the positional representation of the script</param>
        /// <returns>The index into the script</returns>
        int ReifyPosition(CaretPosition position);

        /// <summary>
        /// Converts a <see cref="CaretPosition"/> to an index into the positional representation of the script
        /// </summary>
        /// <param name="position">A position in the positional representation of the script</param>
        /// <returns>The index into the script</returns>
        int IndexFromPosition(CaretPosition position);

		/// <summary>
		/// Converts an index into the positional representation of the script to a <see cref="CaretPosition"/>
		/// </summary>
		/// <param name="index">An index into the positional representation of the script</param>
		/// <returns>The corresponding CaretPosition</returns>
		CaretPosition PositionFromIndex(int index);

        /// <summary>
        /// Applies text changes to the script.
        /// </summary>
        /// <param name="fragments">A fragment tree to be applied with positions relative to the current number of lines</param>
        void ApplyChange(ICompletionFragment fragments);
    }
}
