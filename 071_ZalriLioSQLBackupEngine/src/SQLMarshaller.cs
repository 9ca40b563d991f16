/*
 * Converts between DateTime and the integer, tick and text forms used when talking to SQL Server,
 * and builds SqlException instances by reflection. SqlException has no public constructor, so
 * ConstructSqlException uses Invoker<T> to call non-public constructors and methods of SqlError,
 * SqlErrorCollection and SqlException. The RaiseError overloads throw what it builds.
 */
using System;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Globalization;
using System.Reflection;

namespace ZalriLio.SQLBackup.Engine
{
    public class SQLMarshaller
    {
        /// <summary>
        /// 50000 is the error number SQL Server gives ad hoc RAISERROR messages. Severity 0 and
        /// state 1 are the defaults used by the shorter RaiseError overloads.
        /// </summary>
        public static readonly int AdHocMessageBase = 50000;
        public static readonly int DefaultSeverity = 0;
        public static readonly int DefaultState = 1;

        private static readonly string DATE_FORMAT = "yyyyMMdd";
        private static readonly string TIME_FORMAT = "HHmmss";
        private static readonly string DATETIME_FORMAT = DATE_FORMAT + TIME_FORMAT; //"yyyyMMddHHmmss"


        /// <summary>
        /// Turns yyyyMMdd and HHmmss integers back into a DateTime. Time 93005 is padded to 093005
        /// and parsed as 09:30:05. Date 0 means no value and returns DateTime.MinValue. Time 0
        /// parses the date alone, which gives midnight. Invalid digits make ParseExact throw
        /// FormatException.
        /// </summary>
        public static DateTime MarshallToDateTime(int date, int time)
        {
            if (date == 0)
                return DateTime.MinValue;
            else
            {
                if (time == 0)
                    return DateTime.ParseExact(date.ToString("00000000"), DATE_FORMAT, CultureInfo.InvariantCulture);
                else
                    return DateTime.ParseExact(date.ToString("00000000") + " " + time.ToString("000000"), DATE_FORMAT + " " + TIME_FORMAT, CultureInfo.InvariantCulture);
            }
        }

        /// <summary>
        /// Inverse of MarshallToDateTime, so 14:07:09 becomes 140709. Milliseconds are dropped, so
        /// a round trip truncates to whole seconds.
        /// </summary>
        public static void MarshallToIntPair(DateTime value, out int date, out int time)
        {
            date = value.Year * 10000 + value.Month * 100 + value.Day;
            time = value.Hour * 10000 + value.Minute * 100 + value.Second;
        }

        /// <summary>
        /// Marshalls a string that represents the ticks in the given date time to a DateTime
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static DateTime MarshalStringToDateTime(string text)
        {
            // Any parse failure, or a tick count outside DateTime's range, returns
            // DateTime.MinValue instead of throwing.
            try
            {
                return new DateTime(long.Parse(text));
            }
            catch
            {
                return DateTime.MinValue;
            }
        }

        public static DateTime MarshalLongToDateTime(long value)
        {
            // Unlike the string variant, this throws ArgumentOutOfRangeException for ticks outside
            // DateTime's range.
            return new DateTime(value);
        }

        public static string MarshalDateTimeToString(DateTime dateTime)
        {
            // Writes the ticks as decimal text. DateTime.Kind is not stored, so it comes back as
            // Unspecified.
            return dateTime.Ticks.ToString();
        }

        public static long MarshalDateTimeToLong(DateTime dateTime)
        {
            return dateTime.Ticks;
        }

        /// <summary>
        /// Never returns, because it always throws; the declared SqlException result is never
        /// delivered.
        /// </summary>
        public static SqlException RaiseError(SqlConnection connection, string errorMessage)
        {
            throw ConstructSqlException(connection, AdHocMessageBase, errorMessage, DefaultSeverity, DefaultState);
        }

        public static SqlException RaiseError(SqlConnection connection, int errorNumber, string errorMessage)
        {
            throw ConstructSqlException(connection, errorNumber, errorMessage, DefaultSeverity, DefaultState);
        }

        public static SqlException RaiseError(SqlConnection connection, int errorNumber, string errorMessage, int severity, int state)
        {
            throw ConstructSqlException(connection, errorNumber, errorMessage, severity, state);
        }

        /// <summary>
        /// The connection must be open, because ServerVersion throws InvalidOperationException
        /// otherwise. Severity and state are cast to byte, so only values 0-255 keep their meaning.
        /// The procedure is left empty and the line number zero. Members are looked up by name and
        /// argument types, so InvokeMember throws MissingMethodException if SqlClient lacks a
        /// matching member.
        /// </summary>
        public static SqlException ConstructSqlException(SqlConnection connection, int errorNumber, string errorMessage, int severity, int state)
        {
            byte errorState = (byte)state;
            byte errorClass = (byte)severity;
            string server = connection.DataSource;
            string procedure = string.Empty;
            int lineNumber = 0;
            string version = connection.ServerVersion;

            // The argument order and runtime types (int, byte, byte, string, string, string, int)
            // select the non-public SqlError constructor.
            var error = Invoker<SqlError>.Construct(errorNumber, errorState, errorClass, server, errorMessage, procedure, lineNumber);
            var errorCollection = Invoker<SqlErrorCollection>.Construct();
            Invoker<SqlErrorCollection>.InvokeNonPublicMethod(errorCollection, "Add", new object[] { error });
            var exception = Invoker<SqlException>.InvokeStaticNonPublicMethod("CreateException", new object[] { errorCollection, version });
            return (SqlException)exception;
        }

        /// <summary>
        /// Clamps to the SqlDateTime range before formatting with the invariant culture, so a value
        /// outside the range becomes the nearest limit. Fractional seconds are dropped.
        /// </summary>
        public static string DateToSqlString(DateTime d)
        {
            if (d < SqlDateTime.MinValue.Value)
                d = SqlDateTime.MinValue.Value;
            if (d > SqlDateTime.MaxValue.Value)
                d = SqlDateTime.MaxValue.Value;
            return d.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture);
        }
    }

    /// <summary>
    /// Reflection helpers that reach non-public members of T. Exceptions thrown inside an invoked
    /// member arrive wrapped in TargetInvocationException.
    /// </summary>
    class Invoker<T>
    {
        public static object InvokeNonPublicMethod(object o, string name, object[] args)
        {
            return typeof(T).InvokeMember(name, BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null, o, args);
        }
        public static object InvokeStaticNonPublicMethod(string name, object[] args)
        {
            return typeof(T).InvokeMember(name, BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Static, null, null, args);
        }
        /// <summary>
        /// Activator.CreateInstance with null arguments binds only a public parameterless
        /// constructor. The MissingMethodException fallback then looks for a non-public
        /// parameterless constructor.
        /// </summary>
        public static T Construct()
        {
            try
            {
                // try to construct using the internal constructor
                return (T)Activator.CreateInstance(typeof(T), null);
            }
            catch (MissingMethodException)
            {
                // most likely there's no internal constructor - try looking for a private one
                return (T)typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, System.Type.EmptyTypes, null).Invoke(new object[] { });
            }
        }
        public static T Construct(params object[] args)
        {
            // A call with no arguments defers to the parameterless Construct.
            if ((args == null) || (args.Length == 0))
            {
                return Construct();
            }

            try
            {
                // try to construct using the internal constructor
                return (T)Activator.CreateInstance(typeof(T), args);
            }
            catch (MissingMethodException)
            {
                // try to do private constructor
                Type[] types = new Type[args.Length];
                // The non-public constructor is found by each argument's runtime type, so every
                // argument must be non-null, and its actual type drives which constructor matches.
                for (int i = 0; i < args.Length; i++)
                {
                    types[i] = args[i].GetType();
                }
                return (T)typeof(T).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, null, types, null).Invoke(args);
            }
        }
    }
}
