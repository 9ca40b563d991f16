using System.Collections.Generic;
using System.Text;

namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Intermediate
{
    /// <summary>
    /// Represents a fully-formed SQL Backup command.
    /// </summary>
    internal class RawCommand : RawElement
    {
        private class Keywords
        {
            public static readonly string BACKUP = "BACKUP";
            public static readonly string RESTORE = "RESTORE";

            public static readonly string DATABASE = "DATABASE";
            public static readonly string LOG = "LOG";
            public static readonly string DATABASES = "DATABASES";
            public static readonly string LOGS = "LOGS";

            public static readonly string TO = "TO";
            public static readonly string FROM = "FROM";
            public static readonly string WITH = "WITH";
        }

        private readonly bool m_IsBackup;
        private readonly bool m_IsLog;
        private readonly RawDatabaseSelection m_RawDatabaseSelection;
        private readonly RawDeviceSelection m_RawDeviceSelection;
        private readonly IList<RawOption> m_WithOptions;

        /// <summary>
        /// Creates a new instance.
        /// </summary>
        /// <param name="isBackup">Is this a BACKUP command?</param>
        /// <param name="isLog">Is this a LOG (as opposed to a DATABASE) command?</param>
        /// <param name="rawDatabaseSelection">The database selection.</param>
        /// <param name="rawDeviceSelection">The device selection/</param>
        /// <param name="withOptions">The {@code WITH FOO, BAR} options.</param>
        public RawCommand(
            bool isBackup, 
            bool isLog, 
            RawDatabaseSelection rawDatabaseSelection, 
            RawDeviceSelection rawDeviceSelection,
            IList<RawOption> withOptions)
        {
            m_IsBackup = isBackup;
            m_IsLog = isLog;
            m_RawDatabaseSelection = rawDatabaseSelection;
            m_RawDeviceSelection = rawDeviceSelection;
            m_WithOptions = withOptions;
        }

        /// <summary>
        /// Is this a BACKUP command?
        /// </summary>
        public bool IsBackup
        {
            get { return m_IsBackup; }
        }

        /// <summary>
        /// Is this a LOG (as opposed to a DATABASE) command?
        /// </summary>
        public bool IsLog
        {
            get { return m_IsLog; }
        }

        /// <summary>
        /// The database selection.
        /// </summary>
        public RawDatabaseSelection RawDatabaseSelection
        {
            get { return m_RawDatabaseSelection; }
        }

        /// <summary>
        /// The device selection.
        /// </summary>
        public RawDeviceSelection RawDeviceSelection
        {
            get { return m_RawDeviceSelection; }
        }

        /// <summary>
        /// The WITH options.
        /// </summary>
        public IList<RawOption> WithOptions
        {
            get { return m_WithOptions; }
        }

        /// <inheritdoc/>
        public override void Generate(StringBuilder sb)
        {
            // The verb and object are assembled as verb, type, selection and then optional TO/FROM
            // and WITH clauses, in that fixed order.
            sb.Append(m_IsBackup ? Keywords.BACKUP : Keywords.RESTORE);
            sb.Append(" ");
            // The plural form depends only on the database selection. For example, a multiple log
            // selection yields "LOGS", and a single database yields "DATABASE".
            sb.Append(
                m_RawDatabaseSelection.IsMultipleSelection
                    ? m_IsLog
                        ? Keywords.LOGS
                        : Keywords.DATABASES
                    : m_IsLog
                        ? Keywords.LOG
                        : Keywords.DATABASE);
            sb.Append(" ");

            // The database selection must not be null, because it is generated unconditionally.
            RawDatabaseSelection.Generate(sb);

            // The TO/FROM clause is left out when the device selection is null or has no options.
            // The selection's Options must be non-null whenever the selection itself is present.
            if (m_RawDeviceSelection != null && m_RawDeviceSelection.Options.Count > 0)
            {
                sb.Append(" ");
                // BACKUP writes to devices and RESTORE reads from them, so the keyword follows
                // IsBackup.
                sb.Append(m_IsBackup ? Keywords.TO : Keywords.FROM);
                sb.Append(" ");
                m_RawDeviceSelection.Generate(sb);
            }
            // A null or empty options list omits the whole WITH clause.
            if (m_WithOptions != null && m_WithOptions.Count > 0)
            {
                sb.Append(" ");
                sb.Append(Keywords.WITH);
                sb.Append(" ");
                GenerateAllCommaSeparated(sb, m_WithOptions);
            }
        }
    }
}
