using System.Collections.Generic;
using System.Text;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate
{
    /// <summary>
    /// Represents the section of a command from the TYPE keyword up to, but not including, the TO/FROM keyword.
    /// </summary>
    internal class RawDatabaseSelection : RawElement
    {
        private class Keywords
        {
            public static readonly string EXCLUDE = "EXCLUDE";
        }

        private readonly RawIdentifier m_EncodedDatabaseNames;
        private readonly bool m_Exclude;
        private readonly bool m_IsMultipleSelection;
        private readonly IList<RawOption> m_Options;

        /// <summary>
        /// Creates a new instance representing {@code ( ... ) FILE IN ( ... ) PAGE}.
        /// </summary>
        /// <param name="isMultipleSelection">Is this part of a DATABASES/LOGS command (as opposed to a DATABASE/LOG command)?</param>
        /// <param name="encodedDatabaseNames">The raw, <see cref="SmartUnescape"/>d identifier.</param>
        /// <param name="exclude">Is the EXCLUDE keyword present?.</param>
        /// <param name="options">Options.</param>
        public RawDatabaseSelection(bool isMultipleSelection, RawIdentifier encodedDatabaseNames, bool exclude, IList<RawOption> options)
        {
            m_IsMultipleSelection = isMultipleSelection;
            m_EncodedDatabaseNames = encodedDatabaseNames;
            m_Exclude = exclude;
            m_Options = options;
        }

        /// <summary>
        /// Is this part of a DATABASES/LOGS command (as opposed to a DATABASE/LOG command)?
        /// </summary>
        public bool IsMultipleSelection
        {
            get { return m_IsMultipleSelection; }
        }

        /// <summary>
        /// The raw, <see cref="SmartUnescape"/>d identifier.
        /// </summary>
        public RawIdentifier EncodedDatabaseNames
        {
            get { return m_EncodedDatabaseNames; }
        }

        /// <summary>
        /// Is the EXCLUDE keyword present?
        /// </summary>
        public bool Exclude
        {
            get { return m_Exclude; }
        }

        /// <summary>
        /// The options present in the section.
        /// </summary>
        public IList<RawOption> Options
        {
            get { return m_Options; }
        }

        /// <inheritdoc/>
        public override void Generate(StringBuilder sb)
        {
            // EXCLUDE precedes the names, so "EXCLUDE name opts" is the output order.
            if (m_Exclude)
            {
                sb.Append(Keywords.EXCLUDE);
                sb.Append(" ");
            }
            // The encoded names must not be null.
            m_EncodedDatabaseNames.Generate(sb);
            // Options are separated from the names by a single space and from each other by ", ".
            // A null or empty list adds nothing.
            if (m_Options != null && m_Options.Count > 0)
            {
                sb.Append(" ");
                GenerateAllCommaSeparated(sb, m_Options);
            }
        }
    }
}
