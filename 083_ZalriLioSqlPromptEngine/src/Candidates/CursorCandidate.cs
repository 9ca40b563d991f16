/*
 * Represents a declared cursor: DeclaredCandidate stores the name, removal flag and declaration
 * line, and rejects a null name, while this class only reports its object type as Cursor.
 */
using System;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public class CursorCandidate : DeclaredCandidate
    {
        internal CursorCandidate(String name, Boolean shouldBeRemoved, Int32 declarationLineNumber)
            : base(name, shouldBeRemoved, declarationLineNumber)
        {
        }

        /// <summary>
        /// The script is stored through the virtual SqlScript setter, which runs after the name,
        /// flag and line are set.
        /// </summary>
        internal CursorCandidate(String name, String sqlScript, Boolean shouldBeRemoved, Int32 declarationLineNumber)
            : base(name, sqlScript, shouldBeRemoved, declarationLineNumber)
        {
        }

        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Cursor; }
        }
    }
}
