using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Devart.Data.Oracle;
using ZalriLio.Oracle.SchemaCompare.Parser.Interfaces;
using ZalriLio.Oracle.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Parser.DBMS
{
    /// <summary>
    /// A call to a DBMS_ package procedure in a script's PL/SQL block: its name and its arguments,
    /// by parameter name (upper case) or, for positional ones, by the procedure's own parameter
    /// order as the caller gives it.
    /// </summary>
    internal sealed class DbmsCall
    {
        public string Procedure { get; private set; }
        private readonly Dictionary<string, SqlParser.Tok[]> m_Arguments = new Dictionary<string, SqlParser.Tok[]>();
        private readonly Dictionary<string, string> m_Texts = new Dictionary<string, string>();

        /// <summary>The DBMS_x.y(...) calls of the script, in order.</summary>
        public static List<DbmsCall> Read(string fileContents, params string[] positionalNames)
        {
            var calls = new List<DbmsCall>();
            foreach (var c in SqlParser.Blocks(fileContents))
            {
                while (!c.AtEnd)
                {
                    var t = c.Next();
                    if (!(t.IsWord && t.Word.StartsWith("DBMS_", StringComparison.Ordinal) && c.IsPunct(SqlTokenType.DOT) && c.Peek(2).Type == SqlTokenType.LPAREN))
                        continue;
                    c.Next();
                    var call = new DbmsCall { Procedure = t.Word + "." + c.Next().Word };
                    c.ExpectPunct(SqlTokenType.LPAREN);
                    int position = 0;
                    while (!c.AcceptPunct(SqlTokenType.RPAREN))
                    {
                        // "=>" comes from the lexer as '=' and '>'.
                        bool named = c.Peek(1).Type == SqlTokenType.ASSOCATION || (c.Peek(1).Type == SqlTokenType.EQ && c.Peek(2).Type == SqlTokenType.GT);
                        string name = named ? c.Next().Word : (position < positionalNames.Length ? positionalNames[position] : position.ToString(CultureInfo.InvariantCulture));
                        if (named && !c.AcceptPunct(SqlTokenType.ASSOCATION))
                        {
                            c.Next();
                            c.Next();
                        }
                        int start = c.Position;
                        int depth = 0;
                        while (!c.AtEnd && !(depth == 0 && (c.IsPunct(SqlTokenType.COMMA) || c.IsPunct(SqlTokenType.RPAREN))))
                        {
                            if (c.IsPunct(SqlTokenType.LPAREN)) depth++;
                            if (c.IsPunct(SqlTokenType.RPAREN)) depth--;
                            c.Next();
                        }
                        if (c.AtEnd)
                            throw c.Error(")");
                        call.m_Arguments[name.ToUpperInvariant()] = c.Tokens(start, c.Position).ToArray();
                        call.m_Texts[name.ToUpperInvariant()] = c.Text(start, c.Position);
                        c.AcceptPunct(SqlTokenType.COMMA);
                        position++;
                    }
                    calls.Add(call);
                }
            }
            return calls;
        }

        public bool Has(string name) => m_Arguments.ContainsKey(name);

        /// <summary>A string argument's value; other arguments as written; null when absent or NULL.</summary>
        public string String(string name)
        {
            SqlParser.Tok[] tokens;
            if (!m_Arguments.TryGetValue(name, out tokens) || (tokens.Length == 1 && tokens[0].Is("NULL")))
                return null;
            return tokens.Length == 1 && tokens[0].Type == SqlTokenType.STRING ? tokens[0].Text : m_Texts[name];
        }

        public bool? Bool(string name)
        {
            var value = String(name);
            return value == null ? (bool?)null : value.Trim().Equals("TRUE", StringComparison.OrdinalIgnoreCase);
        }

        public decimal? Number(string name)
        {
            var value = String(name);
            decimal number;
            return value != null && decimal.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out number) ? number : (decimal?)null;
        }

        /// <summary>A [schema.]name held in a string argument, such as '"HR"."JOB1"'.</summary>
        public IObjectName Name(string name, string defaultSchema)
        {
            var value = String(name);
            if (value == null)
                return new ParsedNodes.ObjectName(null, null);
            var c = SqlParser.Blocks(value)[0];
            var objectName = c.ReadName();
            return new ParsedNodes.ObjectName(objectName.Schema ?? defaultSchema, objectName.Name);
        }

        /// <summary>A day-to-second interval from its first string literal, "[+]D HH:MM:SS[.F]".</summary>
        public OracleIntervalDS? Interval(string name)
        {
            SqlParser.Tok[] tokens;
            if (!m_Arguments.TryGetValue(name, out tokens))
                return null;
            var literal = tokens.FirstOrDefault(t => t.Type == SqlTokenType.STRING);
            if (literal == null)
                return null;
            var parts = literal.Text.Trim().TrimStart('+').Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
            var time = TimeSpan.Parse(parts.Length == 2 ? parts[1] : parts[0], CultureInfo.InvariantCulture);
            var days = parts.Length == 2 ? int.Parse(parts[0], CultureInfo.InvariantCulture) : 0;
            return new OracleIntervalDS(TimeSpan.FromDays(days) + time);
        }
    }

    /// <summary>DBMS_SCHEDULER.CREATE_SCHEDULE(schedule_name, start_date, repeat_interval, end_date, comments).</summary>
    public static class ScheduleParser
    {
        private sealed class Schedule : ICreateScheduleStatement
        {
            public string Schema { get; set; }
            public string Name { get; set; }
            public string StartDate { get; set; }
            public string EndDate { get; set; }
            public string RepeatInterval { get; set; }
            public string Comments { get; set; }
        }

        public static ICreateScheduleStatement ParseSchedule(string fileContents)
        {
            var call = DbmsCall.Read(fileContents, "SCHEDULE_NAME", "START_DATE", "REPEAT_INTERVAL", "END_DATE", "COMMENTS")
                .FirstOrDefault(x => x.Procedure == "DBMS_SCHEDULER.CREATE_SCHEDULE");
            if (call == null)
                throw new SqlParseException("The script holds no DBMS_SCHEDULER.CREATE_SCHEDULE call.");
            var name = call.Name("SCHEDULE_NAME", null);
            return new Schedule
            {
                Schema = name.Schema,
                Name = name.Name,
                StartDate = call.String("START_DATE"),
                EndDate = call.String("END_DATE"),
                RepeatInterval = call.String("REPEAT_INTERVAL"),
                Comments = call.String("COMMENTS")
            };
        }
    }

    /// <summary>
    /// DBMS_SCHEDULER.CREATE_JOB(job_name, ...), then SET_ATTRIBUTE(name, attribute, value) and
    /// ENABLE(name) calls for the same job.
    /// </summary>
    public static class JobParser
    {
        private sealed class Job : ICreateJobStatement
        {
            public string Schema { get; set; }
            public string Name { get; set; }
            public string ProgramOwner { get; set; }
            public string ProgramName { get; set; }
            public string JobAction { get; set; }
            public string JobType { get; set; }
            public string ScheduleOwner { get; set; }
            public string ScheduleName { get; set; }
            public string RepeatInterval { get; set; }
            public string EventCondition { get; set; }
            public string StartDate { get; set; }
            public string EndDate { get; set; }
            public string JobClass { get; set; }
            public OracleIntervalDS? ScheduleLimit { get; set; }
            public string Comments { get; set; }
            public bool? AutoDrop { get; set; }
            public bool? Enabled { get; set; }
            public byte? JobPriority { get; set; }
            public byte? JobWeight { get; set; }
            public OracleIntervalDS? MaxRunDuration { get; set; }
            public int? MaxRuns { get; set; }
            public int? MaxFailures { get; set; }
            public string LoggingLevel { get; set; }
            public bool? Restartable { get; set; }
            public bool? StopOnWindowClose { get; set; }
            public string RaiseEvents { get; set; }
            public long? InstanceId { get; set; }
            public string CredentialOwner { get; set; }
            public string CredentialName { get; set; }
            public string DestinationOwner { get; set; }
            public string Destination { get; set; }
            public bool? AllowRunsInRestrictedMode { get; set; }
        }

        public static ICreateJobStatement ParseJob(string fileContents)
        {
            var calls = DbmsCall.Read(fileContents, "JOB_NAME");
            var create = calls.FirstOrDefault(x => x.Procedure == "DBMS_SCHEDULER.CREATE_JOB");
            if (create == null)
                throw new SqlParseException("The script holds no DBMS_SCHEDULER.CREATE_JOB call.");
            var name = create.Name("JOB_NAME", null);
            var job = new Job { Schema = name.Schema, Name = name.Name };
            var program = create.Has("PROGRAM_NAME") ? create.Name("PROGRAM_NAME", null) : null;
            var schedule = create.Has("SCHEDULE_NAME") ? create.Name("SCHEDULE_NAME", null) : null;
            var credential = create.Has("CREDENTIAL_NAME") ? create.Name("CREDENTIAL_NAME", null) : null;
            job.ProgramOwner = program?.Schema;
            job.ProgramName = program?.Name;
            job.ScheduleOwner = schedule?.Schema;
            job.ScheduleName = schedule?.Name;
            job.CredentialOwner = credential?.Schema;
            job.CredentialName = credential?.Name;
            job.JobType = create.String("JOB_TYPE");
            job.JobAction = create.String("JOB_ACTION");
            job.StartDate = create.String("START_DATE");
            job.EndDate = create.String("END_DATE");
            job.RepeatInterval = create.String("REPEAT_INTERVAL");
            job.EventCondition = create.String("EVENT_CONDITION");
            job.JobClass = create.String("JOB_CLASS");
            job.Comments = create.String("COMMENTS");
            job.AutoDrop = create.Bool("AUTO_DROP");
            job.Enabled = create.Bool("ENABLED");
            job.Destination = create.String("DESTINATION_NAME");

            foreach (var call in calls.Where(x => x.Procedure == "DBMS_SCHEDULER.SET_ATTRIBUTE" || x.Procedure == "DBMS_SCHEDULER.ENABLE"))
            {
                if (call.Procedure == "DBMS_SCHEDULER.ENABLE")
                {
                    job.Enabled = true;
                    continue;
                }
                var value = call.Has("VALUE") ? "VALUE" : "2";
                switch ((call.String("ATTRIBUTE") ?? call.String("1") ?? string.Empty).ToUpperInvariant())
                {
                    case "LOGGING_LEVEL":
                        job.LoggingLevel = LastWord(call.String(value)); break;
                    case "RAISE_EVENTS":
                        job.RaiseEvents = LastWord(call.String(value)); break;
                    case "JOB_PRIORITY":
                        job.JobPriority = (byte?)call.Number(value); break;
                    case "JOB_WEIGHT":
                        job.JobWeight = (byte?)call.Number(value); break;
                    case "MAX_RUNS":
                        job.MaxRuns = (int?)call.Number(value); break;
                    case "MAX_FAILURES":
                        job.MaxFailures = (int?)call.Number(value); break;
                    case "INSTANCE_ID":
                        job.InstanceId = (long?)call.Number(value); break;
                    case "RESTARTABLE":
                        job.Restartable = call.Bool(value); break;
                    case "STOP_ON_WINDOW_CLOSE":
                        job.StopOnWindowClose = call.Bool(value); break;
                    case "ALLOW_RUNS_IN_RESTRICTED_MODE":
                        job.AllowRunsInRestrictedMode = call.Bool(value); break;
                    case "AUTO_DROP":
                        job.AutoDrop = call.Bool(value); break;
                    case "SCHEDULE_LIMIT":
                        job.ScheduleLimit = call.Interval(value); break;
                    case "MAX_RUN_DURATION":
                        job.MaxRunDuration = call.Interval(value); break;
                    case "DESTINATION":
                        job.Destination = call.String(value); break;
                }
            }
            return job;
        }

        /// <summary>
        /// DBMS_SCHEDULER.LOGGING_FULL gives "LOGGING_FULL", the JobLoggingLevel name; a sum of
        /// constants (JOB_FAILED + JOB_BROKEN) gives the names a comma-separated enum parse reads.
        /// </summary>
        private static string LastWord(string value) =>
            value == null ? null : string.Join(", ", value.Split('+').Select(v => v.Trim().Substring(v.Trim().LastIndexOf('.') + 1)));
    }

    /// <summary>DBMS_AQADM.CREATE_QUEUE_TABLE and CREATE_QUEUE calls.</summary>
    public static class AdvancedQueuingParser
    {
        private sealed class QueueTable : ICreateQueueTableStatement
        {
            public string Schema { get; set; }
            public string Name { get; set; }
            public string PayloadType { get; set; }
            public string StorageClause { get; set; }
            public string SortList { get; set; }
            public bool MultipleConsumers { get; set; }
            public decimal TransactionalGrouping { get; set; }
            public string Comment { get; set; }
            public decimal PrimaryInstance { get; set; }
            public decimal SecondaryInstance { get; set; }
            public string CompatibleString { get; set; }
            public bool Secure { get; set; }
        }

        private sealed class Queue : ICreateQueueStatement
        {
            public string Schema { get; set; }
            public string Name { get; set; }
            public string SchemaQt { get; set; }
            public string NameQt { get; set; }
            public int QueueType { get; set; }
            public int MaxRetries { get; set; }
            public int RetryDelay { get; set; }
            public decimal? Retention { get; set; }
            public string Comment { get; set; }
        }

        /// <summary>With exportStorage false the storage clause is left out, as a model without storage options has none.</summary>
        public static ICreateQueueTableStatement ParseQueueTable(string fileContents, string defaultSchema, string defaultName, bool exportStorage)
        {
            var call = Single(fileContents, "DBMS_AQADM.CREATE_QUEUE_TABLE", "QUEUE_TABLE", "QUEUE_PAYLOAD_TYPE", "STORAGE_CLAUSE", "SORT_LIST", "MULTIPLE_CONSUMERS", "MESSAGE_GROUPING", "COMMENT");
            var name = call.Name("QUEUE_TABLE", defaultSchema);
            return new QueueTable
            {
                Schema = name.Schema,
                Name = name.Name ?? defaultName,
                PayloadType = call.String("QUEUE_PAYLOAD_TYPE"),
                StorageClause = exportStorage ? call.String("STORAGE_CLAUSE") ?? string.Empty : string.Empty,
                SortList = call.String("SORT_LIST") ?? "ENQ_TIME",
                MultipleConsumers = call.Bool("MULTIPLE_CONSUMERS") ?? false,
                TransactionalGrouping = call.Has("MESSAGE_GROUPING") && LastWord(call.String("MESSAGE_GROUPING")) == "TRANSACTIONAL" ? 1 : 0,
                Comment = call.String("COMMENT"),
                PrimaryInstance = call.Number("PRIMARY_INSTANCE") ?? 0,
                SecondaryInstance = call.Number("SECONDARY_INSTANCE") ?? 0,
                CompatibleString = call.String("COMPATIBLE"),
                Secure = call.Bool("SECURE") ?? false
            };
        }

        public static ICreateQueueStatement ParseQueue(string fileContents, string defaultSchema, string defaultName)
        {
            var call = Single(fileContents, "DBMS_AQADM.CREATE_QUEUE", "QUEUE_NAME", "QUEUE_TABLE", "QUEUE_TYPE", "MAX_RETRIES", "RETRY_DELAY", "RETENTION_TIME", "DEPENDENCY_TRACKING", "COMMENT");
            var name = call.Name("QUEUE_NAME", defaultSchema);
            var table = call.Name("QUEUE_TABLE", defaultSchema);
            var type = LastWord(call.String("QUEUE_TYPE"));
            return new Queue
            {
                Schema = name.Schema,
                Name = name.Name ?? defaultName,
                SchemaQt = table.Schema,
                NameQt = table.Name,
                // DBMS_AQADM.NORMAL_QUEUE / EXCEPTION_QUEUE / NON_PERSISTENT_QUEUE, or their values 0, 1, 2
                QueueType = type == null || type == "0" || type == "NORMAL" ? 0 : type == "1" || type == "EXCEPTION" ? 1 : 2,
                MaxRetries = (int)(call.Number("MAX_RETRIES") ?? 5),
                RetryDelay = (int)(call.Number("RETRY_DELAY") ?? 0),
                Retention = call.Number("RETENTION_TIME") ?? 0,
                Comment = call.String("COMMENT")
            };
        }

        private static DbmsCall Single(string fileContents, string procedure, params string[] positionalNames)
        {
            var call = DbmsCall.Read(fileContents, positionalNames).FirstOrDefault(x => x.Procedure == procedure);
            if (call == null)
                throw new SqlParseException("The script holds no " + procedure + " call.");
            return call;
        }

        /// <summary>DBMS_AQADM.NORMAL_QUEUE gives "NORMAL"; TRANSACTIONAL stays as it is.</summary>
        private static string LastWord(string value)
        {
            if (value == null)
                return null;
            value = value.Trim().ToUpperInvariant();
            value = value.Substring(value.LastIndexOf('.') + 1);
            return value.EndsWith("_QUEUE", StringComparison.Ordinal) ? value.Substring(0, value.Length - "_QUEUE".Length) : value;
        }
    }
}
