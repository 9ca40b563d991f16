using System;
using ZalriLio.SqlPrompt.SQL;

namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public class DataTypeCandidate : SimpleStringCandidate, IPotentiallyParameterized
    {
        private Boolean m_requiresParentheses;

        /// <summary>
        /// Initializes an instance of <see cref="DataTypeCandidate"/>.
        /// </summary>
        /// <param name="text">Text to initialize with. Must be non-null
        /// (see <see cref="SimpleStringCandidate"/>.</param>
        /// <exception cref="ArgumentNullException">Thrown if text is null
        /// (see <see cref="SimpleStringCandidate"/>.</exception>
        internal DataTypeCandidate(String text)
            : base(text)
        {
            // A trailing '#' marks a type used without parentheses and is stripped from the text;
            // e.g. "int#" becomes "int". Any other text keeps its form and requires parentheses.
            // Empty text throws here because the index is -1.
            if (text[text.Length - 1] != '#')
            {
                m_requiresParentheses = true;
            }
            else
            {
                SetText(text.Substring(0, text.Length - 1));
            }
        }

        /// <summary>
        /// See <see cref="IPotentiallyParameterized.RequiresParentheses"/>
        /// </summary>
        public Boolean RequiresParentheses
        {
            get { return (m_requiresParentheses); }
        }

        /// <summary>
        /// See <see cref="ICandidate.ObjectType"/>.
        /// </summary>
        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.DataType; }
        }
    }
}
