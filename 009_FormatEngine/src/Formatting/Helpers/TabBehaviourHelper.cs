/*
 * Tab-stop arithmetic on column numbers, with stops at multiples of the editor tab size from
 * LayoutOptions.
 */
using Format.Engine.Formatting.Options;

namespace Format.Engine.Formatting.Helpers
{
    internal class TabBehaviourHelper
    {
        readonly LayoutOptions m_Options;

        public TabBehaviourHelper(LayoutOptions options)
        {
            m_Options = options;
        }

        public bool IsColumnAtTab(int column)
        {
            // A tab size of zero makes the % operator throw DivideByZeroException here and in the
            // methods below.
            return column % m_Options.GetEditorTabSize() == 0;
        }

        /// <summary>
        /// Rounds up to the next stop and leaves a column already on a stop unchanged. For example,
        /// with size 4, 5 gives 8 and 8 gives 8.
        /// </summary>
        public int NextTabColumn(int column)
        {
            int tabSpacing = m_Options.GetEditorTabSize();

            if (!IsColumnAtTab(column))
            {
                column = (column / tabSpacing) + 1;
                column *= tabSpacing;
            }

            return column;
        }

        /// <summary>
        /// Rounds down to the stop at or before the column. For example, with size 4, 7 gives 4 and
        /// 8 gives 8.
        /// </summary>
        public int PreviousTabColumn(int column)
        {
            int tabSpacing = m_Options.GetEditorTabSize();
            int spacesBefore = column % tabSpacing;
            return column - spacesBefore;
        }
    }
}
