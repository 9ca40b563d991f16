/*
 * Defines exceptions that carry a typed error enum for SQL Backup server component failures. Each
 * CreateFromSqlException parses the SqlException message with DelphiMarshaller.ParseErrorMessage
 * into a source, a numeric code and a message text, then maps known codes to an enum value. The
 * SqlException is kept as the inner exception. The generic base stores the enum value and logs
 * when it equals the enum's default.
 */
using System;
using System.Data.SqlClient;

namespace ZalriLio.SQLBackup.Engine
{
    public class SQLBackupSqbdirException : SQLBackupServerComponentsException<SqbdirError>
    {
        public SQLBackupSqbdirException(SqbdirError error, string message, Exception innerException)
            : base(error, message, innerException)
        {
        }

        public static SQLBackupSqbdirException CreateFromSqlException(SqlException e)
        {
            // Codes not handled below stay Unknown. The new exception's message is the parsed
            // text, not the raw SqlException message.
            var error = SqbdirError.Unknown;
            DelphiMarshaller.ErrorSource source;
            int code;
            string message;
            DelphiMarshaller.ParseErrorMessage(e.Message, out source, out code, out message);

            if (source == DelphiMarshaller.ErrorSource.SQLBackup)
            {
                if (code == 782)
                {
                    error = SqbdirError.SSAuthRestriction;
                }
            }
            else if (source == DelphiMarshaller.ErrorSource.Windows)
            {
                if (code == 5)
                {
                    // windows  access denied error
                    error = SqbdirError.Permissions;
                }
            }

            return new SQLBackupSqbdirException(error, message, e);
        }
    }

    public class SQLBackupGetLogException : SQLBackupServerComponentsException<GetLogError>
    {
        public SQLBackupGetLogException(GetLogError error, string message, Exception innerException)
            : base(error, message, innerException)
        {
        }

        public static SQLBackupGetLogException CreateFromSqlException(SqlException e)
        {
            var error = GetLogError.Unknown;
            DelphiMarshaller.ErrorSource source;
            int code;
            string message;
            DelphiMarshaller.ParseErrorMessage(e.Message, out source, out code, out message);

            if (source == DelphiMarshaller.ErrorSource.SQLBackup)
            {
                // Only codes from the SQL Backup source are mapped here, so every Windows-source
                // error stays Unknown.
                switch (code)
                {
                    case 560:
                        error = GetLogError.FileNotFound;
                        break;
                    case 564:
                        error = GetLogError.ErrorReadingFile;
                        break;
                    case 566:
                        error = GetLogError.NotInLogDirectory;
                        break;
                }
            }

            return new SQLBackupGetLogException(error, message, e);
        }
    }

    /// <summary>
    /// ErrorT is constrained to struct so that default(ErrorT) exists for the check below; for an
    /// enum, that is its zero value.
    /// </summary>
    public abstract class SQLBackupServerComponentsException<ErrorT> : SQLBackupEngineException where ErrorT : struct
    {
        private readonly ErrorT m_Error;

        protected SQLBackupServerComponentsException(ErrorT error, string message, Exception innerException)
            : base(message, innerException)
        {
            m_Error = error;

            // A zero-valued error is logged with the inner exception and the closed type name, for
            // example "default error in SQLBackupServerComponentsException<GetLogError>". The
            // exception is still constructed normally.
            if (error.Equals(default(ErrorT)))
            {
                Logging.LogInformation(innerException, string.Format("default error in SQLBackupServerComponentsException<{0}>", typeof(ErrorT).Name));
            }
        }

        public ErrorT Error { get { return m_Error; } }
    }
}
