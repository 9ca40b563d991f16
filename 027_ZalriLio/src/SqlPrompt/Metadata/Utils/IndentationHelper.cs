/*
 * Produces the whitespace that moves text from one column to another, using tabs, spaces or both
 * according to the configured behaviour and tab width.
 */
using System.Text;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Metadata.Utils
{
    public class IndentationHelper
    {
        private readonly TabIndentingBehaviour m_Behaviour;
        private readonly int m_TabSize;

        public IndentationHelper(TabIndentingBehaviour behaviour, int tabSize)
        {
            m_Behaviour = behaviour;
            m_TabSize = tabSize;
        }
    
        /// <summary>
        /// Returns the first tab stop strictly after fromColumn: with width 4, columns 4 and 5 both
        /// give 8.
        /// </summary>
        public int NextTabStop(int fromColumn)
        {
            return ((fromColumn / m_TabSize) + 1) * m_TabSize;
        }

        public string GetIndent(int currentColumn, int requiredColumn)
        {
            var indentBuilder = new StringBuilder();
            if (m_Behaviour == TabIndentingBehaviour.UseOnlyTabs)
            {
                // Tabs continue while more than one column remains. With width 4, going from 0 to
                // 6 gives two tabs that reach 8, past the target, so no spaces follow.
                while ((requiredColumn - currentColumn > 1) || (requiredColumn == NextTabStop(currentColumn)))
                {
                    indentBuilder.Append('\t');
                    currentColumn = NextTabStop(currentColumn);
                }

            }
            else if (m_Behaviour == TabIndentingBehaviour.UseTabsWherePossible)
            {
                // Adds tabs only while a later stop still comes before the target's stop. With
                // width 4, going from 1 to 10 gives two tabs (to 8) then two spaces.
                while (NextTabStop(requiredColumn) > NextTabStop(currentColumn))
                {
                    indentBuilder.Append('\t');
                    currentColumn = NextTabStop(currentColumn);
                }
            }
            
            // Any other behaviour indents with spaces only, from this step.
            if (requiredColumn > currentColumn)
            {
                indentBuilder.Append(' ', requiredColumn - currentColumn);
            }
            return indentBuilder.ToString();
        }
    }
}
