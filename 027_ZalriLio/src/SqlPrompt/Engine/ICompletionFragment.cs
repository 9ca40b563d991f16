using System.Diagnostics;

namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// A fragment which can potentially be inserted into a text editor.
    /// </summary>
    public interface ICompletionFragment
    {
        /// <summary>
        /// What should be inserted back into the editor. When completing <c>SELECT FrieldOfDreams FROM Sk</c> this could just be <c>Sky</c>.
        /// </summary>
        string ScriptFragment { [DebuggerStepThrough] get; }

        /// <summary>
        /// The point in the script where insertion of the fragment should start. When completing <c>SELECT Field FROM Sk</c> this could just be at
        /// the start of the <c>k</c> in Sk.
        /// </summary>
        CaretPosition InsertionStartPosition { [DebuggerStepThrough] get; }

        /// <summary>
        /// The point in the script where insertion of the fragment should stop. When completing <c>SELECT FieldOfDremas FROM Sk</c> this could just be at
        /// the end of the <c>k</c> in Sk.
        /// </summary>
        CaretPosition InsertionEndPosition { [DebuggerStepThrough] get; }

        /// <summary>
        /// The point in the script where the text cursor should go after the insertion.
        /// </summary>
        CaretPosition CaretPosition { [DebuggerStepThrough] get; }
    }
}
