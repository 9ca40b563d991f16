using System.Collections.Generic;
using System.Text;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate
{
    /// <summary>
    /// A small element of a .tsql file, and the keep-sake of the parse process.
    /// Nodes form a recursive heirarchy which fully represents the structure of the file.
    /// </summary>
    internal abstract class RawElement
    {
        #region Generation from command

        /// <summary>
        /// Generates the raw text of the element into a string builder.
        /// </summary>
        /// <param name="sb">The string builder to generate into.</param>
        public abstract void Generate(StringBuilder sb);

        #endregion

        /// <summary>
        /// A string representing this element.
        /// </summary>
        public string Generated
        {
            get
            {
                // A new builder is used on each access, so the text is rebuilt every time.
                var sb = new StringBuilder();
                Generate(sb);
                return sb.ToString();
            }
        }

        /// <summary>
        /// A utility function, similar to <see cref="Generate"/>. This can be used to generate all the
        /// raw text from a collection of RawElements.
        /// </summary>
        /// <param name="sb">As for <see cref="Generate"/>.</param>
        /// <param name="rawElements">The RawElements to generate.<br/>
        /// It is assumed that the next token after the last in this collection
        /// would immediately follow it, e.g. terminated on the next line with no semi-colon.</param>
        protected static void GenerateAllCommaSeparated<RawElementT>(StringBuilder sb,
                                                                     IEnumerable<RawElementT> rawElements)
            where RawElementT : RawElement
        {
            // A null sequence is treated like an empty one and appends nothing.
            if (rawElements != null)
            {
                bool any = false;
                foreach (RawElementT rawElement in rawElements)
                {
                    rawElement.Generate(sb);
                    // A separator is appended after every element, and the trailing one is trimmed
                    // below. For example, elements A and B give "A, B, " and then "A, B".
                    sb.Append(", ");
                    any = true;
                }
                if (any)
                {
                    // This trims only when at least one element was written, so text already in
                    // the builder is never cut.
                    sb.Length -= ", ".Length;
                }
            }
        }
    }
}
