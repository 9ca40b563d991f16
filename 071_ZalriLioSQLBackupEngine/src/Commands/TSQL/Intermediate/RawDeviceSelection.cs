using System.Collections.Generic;
using System.Text;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate
{
    /// <summary>
    /// Represents the section of a command from the TO/FROM keyword to the end of the command (excluding the WITH keyword).
    /// </summary>
    internal class RawDeviceSelection : RawElement
    {
        private readonly IList<RawOption> m_Options;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="options">Options.</param>
        public RawDeviceSelection(IList<RawOption> options)
        {
            m_Options = options;
        }

        /// <summary>
        /// Options.
        /// </summary>
        public IList<RawOption> Options
        {
            get { return m_Options; }
        }

        /// <inheritdoc/>
        public override void Generate(StringBuilder sb)
        {
            // Options are joined with ", ". A null list generates nothing, because
            // GenerateAllCommaSeparated skips null input.
            GenerateAllCommaSeparated(sb, m_Options);
        }
    }
}
