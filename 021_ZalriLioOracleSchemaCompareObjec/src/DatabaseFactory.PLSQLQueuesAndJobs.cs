/*
 * Reads rows from the Oracle catalog into the factory's keyed collections. It handles PL/SQL
 * units, triggers, queue tables, queues with their subscribers, and scheduler jobs. Each Populate
 * method that takes a reader handles one row and adds at most one object. PopulateTriggerText and
 * PopulateObjectText instead run their own scripts and join source text that spans many rows back
 * into one text per object. Text goes into the database's text store, and only the returned id is
 * attached to an object already in the collections, so objects must be populated before their text
 * or the text is dropped. Dependent rows, such as queues, subscribers and queue-table storage,
 * likewise look up objects loaded earlier.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Devart.Data.Oracle;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.Utils;
using StringUtils = ZalriLio.Oracle.Utils.StringUtils;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel;

internal sealed partial class DatabaseFactory : Cancellable
{
    /// <summary>
    /// Builds a function, procedure, package or package body from one catalog row, choosing the
    /// class from OBJECT_TYPE; any other type value adds nothing. STATUS and EDITIONABLE are
    /// compared as exact strings, so only "VALID" and "Y" set the flags to true, and any other
    /// value, including DB null, gives false.
    /// </summary>
    private void PopulatePLSQLObject(IDataReader reader, IScriptExecutor executor)
    {
        var schema = (string)reader["OWNER"];
        var name = (string)reader["OBJECT_NAME"];
        var valid = reader["STATUS"].Equals("VALID");
        var editionable = reader["EDITIONABLE"].Equals("Y");
        var ccFlags = ConvertIfNotDBNull<string>(reader["CCFLAGS"], Convert.ToString);
        switch ((string)reader["OBJECT_TYPE"])
        {
            case "FUNCTION":
                {
                    var function = new Function(schema, name, Database, ccFlags)
                    {
                        Valid = valid,
                        Editionable = editionable
                    };
                    AddOrUpdatePLSQLObject(function, m_Functions);
                    break;
                }
            case "PROCEDURE":
                {
                    var procedure = new Procedure(schema, name, Database, ccFlags)
                    {
                        Valid = valid,
                        Editionable = editionable
                    };
                    AddOrUpdatePLSQLObject(procedure, m_Procedures);
                    break;
                }
            case "PACKAGE":
                {
                    var package = new Package(schema, name, Database, ccFlags)
                    {
                        Valid = valid,
                        Editionable = editionable
                    };
                    AddOrUpdatePLSQLObject(package, m_Packages);
                    break;
                }
            case "PACKAGE BODY":
                {
                    var packageBody = new PackageBody(schema, name, Database, ccFlags)
                    {
                        Valid = valid,
                        Editionable = editionable
                    };
                    AddOrUpdatePLSQLObject(packageBody, m_PackageBodies);
                    break;
                }
        }
    }

    /// <summary>
    /// Adds the trigger unless its name matches the recycle-bin pattern or starts with GRDMLTR_.
    /// The text-building part below runs whether or not the trigger was added. Because
    /// SaveTriggerText stores text only for triggers found in m_Triggers, the text built for a
    /// skipped trigger is discarded.
    /// </summary>
    private void PopulateTrigger(IDataReader reader, IScriptExecutor executor)
    {
        var schema = (string)reader["OWNER"];
        var triggerName = (string)reader["TRIGGER_NAME"];
        if (!s_RecycleBinObject.IsMatch(triggerName) && !triggerName.StartsWith("GRDMLTR_"))
        {
            // The base-object columns are read with "as string", so a DB null becomes null instead
            // of throwing.
            var trigger = new Trigger(schema, triggerName, Database, null)
            {
                Valid = reader["STATUS"].Equals("VALID"),
                BaseObjectSchema = reader["TABLE_OWNER"] as string,
                BaseObjectName = reader["TABLE_NAME"] as string
            };
            trigger.BaseObjectType = reader["BASE_OBJECT_TYPE"] as string;
            trigger.Enabled = reader["TRIGGER_STATUS"].Equals("ENABLED");
            trigger.Editionable = reader["EDITIONABLE"].Equals("Y");
            trigger.CCFlags = ConvertIfNotDBNull<string>(reader["CCFlags"], Convert.ToString);
            AddOrUpdatePLSQLObject(trigger, m_Triggers);
        }
        var description = reader["TRIGGER_DESCRIPTION"] as string;
        var body = reader["TRIGGER_BODY"] as string;
        var whenClause = reader["WHEN_CLAUSE"] as string;
        // Text is built only when both the description and the body are present; a trigger without
        // them keeps whatever TextID other code sets.
        if (string.IsNullOrEmpty(description) || string.IsNullOrEmpty(body))
        {
            return;
        }
        // The text is "TRIGGER " followed by the description as stored, then "WHEN (clause)" and a
        // line break if there is a when clause, then the body. For a when clause NEW.X > 0, the
        // result reads "TRIGGER <description>WHEN (NEW.X > 0)" followed by a newline and the body.
        // Any line break between the description and WHEN must come from the description value
        // itself.
        var triggerText = new StringBuilder();
        triggerText.Append("TRIGGER ");
        triggerText.Append(description);
        if (!string.IsNullOrEmpty(whenClause))
        {
            triggerText.Append("WHEN (");
            triggerText.Append(whenClause);
            triggerText.Append(")");
            triggerText.AppendLine();
        }
        triggerText.Append(body);
        SaveTriggerText(schema, triggerName, triggerText.ToString());
    }

    /// <summary>
    /// Adds obj only when no item with the same key is present. An existing entry is kept and the
    /// new object is dropped, so the first row read for a schema and name decides that object's
    /// flags.
    /// </summary>
    private static void AddOrUpdatePLSQLObject<T>(T obj, KeyedCollection<T> coll) where T : PLSQLObject
    {
        if (!coll.ContainsKey(coll.GetKey(obj)))
        {
            coll.Add(obj);
        }
    }

    /// <summary>
    /// Joins trigger source rows by runs of equal OWNER and NAME, saving the collected text
    /// whenever either value changes. This relies on the script returning all rows of one trigger
    /// next to each other. If a trigger showed up in two separate runs, the second save would
    /// replace the TextID of the first. For example, rows (A,T1,"x"), (A,T1,"y"), (A,T2,"z") save
    /// "xy" for T1 when T2 starts, and "z" after the loop ends.
    /// </summary>
    private void PopulateTriggerText(IScriptExecutor executor)
    {
        try
        {
            using (var reader = executor.ExecuteScript(ScriptType.TriggerText, CheckCancel))
            {
                var currentText = new StringBuilder();
                var currentTriggerSchema = string.Empty;
                var currentTriggerName = string.Empty;
                while (reader.Read())
                {
                    var objectSchema = (string)reader["OWNER"];
                    var objectName = (string)reader["NAME"];
                    var text = reader["TEXT"] as string;
                    if (objectSchema != currentTriggerSchema || objectName != currentTriggerName)
                    {
                        // On the first row nothing has been collected yet and the name is still
                        // empty, so there is nothing to save.
                        if (!string.IsNullOrEmpty(currentTriggerName))
                        {
                            SaveTriggerText(currentTriggerSchema, currentTriggerName, currentText.ToString());
                        }
                        currentTriggerSchema = objectSchema;
                        currentTriggerName = objectName;
                        // Setting Length to 0 clears the builder so it can be reused for the next
                        // trigger.
                        currentText.Length = 0;
                        // Cancellation is checked once per trigger boundary, not once per row.
                        CheckCancel();
                    }
                    currentText.Append(text);
                }
                // Saves the last trigger. If that trigger's rows were all null or empty text, it
                // is not saved.
                if (currentText.Length > 0)
                {
                    SaveTriggerText(currentTriggerSchema, currentTriggerName, currentText.ToString());
                }
            }
        }
        catch (Exception ex)
        {
            // The error is logged and then rethrown with "throw;", which keeps the original stack
            // trace for the caller.
            ZalriLio.Shared.Utils.Utils.Log.Error("Failed to populate trigger text", ex);
            throw;
        }
    }

    /// <summary>
    /// Looks up the trigger by schema and name and silently ignores names that are not in
    /// m_Triggers. The text goes through FixUpTriggerSchemas before being stored. The trigger keeps
    /// only the returned id, so when both PopulateTrigger and PopulateTriggerText save text for the
    /// same trigger, the later call wins.
    /// </summary>
    private void SaveTriggerText(string objectSchema, string objectName, string text)
    {
        if (m_Triggers.TryGetValue(objectSchema, objectName, out var trigger))
        {
            text = FixUpTriggerSchemas(trigger, text);
            var textId = Database.TextStore.AddText(text);
            trigger.TextID = textId;
        }
    }

    private void PopulateObjectText(IScriptExecutor executor)
    {
        try
        {
            using (var executeReader = executor.ExecuteScript(ScriptType.ObjectText, CheckCancel))
            {
                var currentObjectType = string.Empty;
                var currentObjectSchema = string.Empty;
                var currentObjectName = string.Empty;
                var currentText = new StringBuilder();
                while (executeReader.Read())
                {
                    var objectType = (string)executeReader["TYPE"];
                    var objectSchema = (string)executeReader["OWNER"];
                    var objectName = (string)executeReader["NAME"];
                    var text = executeReader["TEXT"] as string;
                    var lineNum = Convert.ToDecimal(executeReader["LINE"]);
                    if (lineNum == 1)
                    {
                        // On the very first row the builder is still empty, so SaveObject does
                        // nothing for the blank type, schema and name.
                        SaveObject(currentText, currentObjectType, currentObjectSchema, currentObjectName);
                        currentText.Length = 0;
                    }
                    currentObjectType = objectType;
                    currentObjectSchema = objectSchema;
                    currentObjectName = objectName;
                    CheckCancel();
                    currentText.Append(text);
                }
                SaveObject(currentText, currentObjectType, currentObjectSchema, currentObjectName);
            }
        }
        catch (Exception ex)
        {
            ZalriLio.Shared.Utils.Utils.Log.Error("Failed to populate object text", ex);
            throw;
        }
    }

    private void SaveObject(StringBuilder currentText, string currentObjectType, string currentObjectSchema, string currentObjectName)
    {
        if (currentText.Length > 0)
        {
            var text = StringUtils.MoveCommentsAfterObjectName(currentText.ToString(), currentObjectSchema, currentObjectName, currentObjectType, !m_Options[Option.ExcludeTargetSchemaName]);
            var textId = Database.TextStore.AddText(text);
            SaveObjectText(currentObjectType, currentObjectSchema, currentObjectName, textId);
        }
    }

    /// <summary>
    /// Text for "TYPE BODY" goes to BodyTextID and every other type goes to TextID. GetPLSQLObject
    /// maps both TYPE and TYPE BODY to the same entry in m_Types, so a type's specification and
    /// body end up as two fields on one object. When no object is found, the stored text is left
    /// unreferenced.
    /// </summary>
    private void SaveObjectText(string currentObjectType, string currentObjectSchema, string currentObjectName, int currentTextId)
    {
        var source = GetPLSQLObject(currentObjectType, currentObjectSchema, currentObjectName);
        if (source != null)
        {
            if (currentObjectType == "TYPE BODY")
            {
                ((PLSQLObjectWithBody)source).BodyTextID = currentTextId;
            }
            else
            {
                ((PLSQLObject)source).TextID = currentTextId;
            }
        }
    }

    /// <summary>
    /// Maps a catalog type string to its collection and returns the object with that schema and
    /// name. It returns null for a type not listed here or a name not loaded, so the caller skips
    /// attaching text for them.
    /// </summary>
    private IPLSQLObject GetPLSQLObject(string objectType, string objectSchema, string objectName)
    {
        switch (objectType)
        {
            case "FUNCTION":
                if (m_Functions.TryGetValue(objectSchema, objectName, out var function))
                {
                    return function;
                }
                break;
            case "PACKAGE":
                if (m_Packages.TryGetValue(objectSchema, objectName, out var package))
                {
                    return package;
                }
                break;
            case "PACKAGE BODY":
                if (m_PackageBodies.TryGetValue(objectSchema, objectName, out var packageBody))
                {
                    return packageBody;
                }
                break;
            case "PROCEDURE":
                if (m_Procedures.TryGetValue(objectSchema, objectName, out var procedure))
                {
                    return procedure;
                }
                break;
            case "TYPE":
            case "TYPE BODY":
                if (m_Types.TryGetValue(objectSchema, objectName, out var type))
                {
                    return type;
                }
                break;
        }
        return null;
    }

    /// <summary>
    /// SORT_ORDER is split on commas. The first part always sets SortKey1, and SortKey2 is set only
    /// when there are exactly two parts, so a value "A,B" fills both keys and "A" fills only the
    /// first.
    /// </summary>
    private void PopulateQueueTable(IDataReader reader, IScriptExecutor executor)
    {
        var queueTable = new QueueTable((string)reader["OWNER"], (string)reader["queue_table"], Database);
        var sortOrder = ((string)reader["SORT_ORDER"]).Split(',');
        queueTable.SortKey1 = EnumUtils.ParseEnumValue<QueueTableSortKey>(sortOrder[0]);
        if (sortOrder.Length == 2)
        {
            queueTable.SortKey2 = EnumUtils.ParseEnumValue<QueueTableSortKey>(sortOrder[1]);
        }
        // Storage is built from the table of the same schema and name in m_AllTables. If that
        // table was not loaded earlier, the queue table gets no storage here.
        if (m_AllTables.Contains(queueTable.Schema, queueTable.Name))
        {
            queueTable.Storage = new SegmentStorage((ISegmentStorage)m_AllTables[queueTable.Schema, queueTable.Name]?.Storage);
        }
        queueTable.PayloadType = reader["OBJECT_TYPE"] as string;
        queueTable.Type = EnumUtils.ParseEnumValue<QueueTableType>((string)reader["TYPE"]);
        queueTable.MultipleConsumers = reader["RECIPIENTS"].Equals("MULTIPLE");
        // Message grouping is stored as a number, 1 for TRANSACTIONAL and 0 for anything else.
        queueTable.TransactionalGrouping = (reader["MESSAGE_GROUPING"].Equals("TRANSACTIONAL") ? 1 : 0);
        queueTable.CompatibleString = (string)reader["COMPATIBLE"];
        queueTable.PrimaryInstance = Convert.ToDecimal(reader["PRIMARY_INSTANCE"]);
        queueTable.SecondaryInstance = Convert.ToDecimal(reader["SECONDARY_INSTANCE"]);
        queueTable.Secure = reader["SECURE"].Equals("YES");
        queueTable.Comment = EscapeComment(reader["USER_COMMENT"] as string);
        m_QueueTables.Add(queueTable);
    }

    private void PopulateQueue(IDataReader reader, IScriptExecutor executor)
    {
        var owner = (string)reader["OWNER"];
        var name = (string)reader["NAME"];
        var queueType = Queue.ParseQueueType((string)reader["QUEUE_TYPE"]);
        // Skips an exception queue named AQ$_<table>_E when that queue table was loaded.
        // Substring(4, Length - 6) removes the 4-character "AQ$_" prefix and the 2-character "_E"
        // suffix. For example, "AQ$_ORDERS_QT_E" has length 15, so Substring(4, 9) gives
        // "ORDERS_QT". If the named queue table is not loaded, the queue is added like any other.
        if (queueType == QueueType.Exception && name.StartsWith("AQ$_") && name.EndsWith("_E"))
        {
            var queueTableName = name.Substring(4, name.Length - 6);
            if (m_QueueTables.Contains(owner, queueTableName))
            {
                return;
            }
        }
        // QueueTable is read through the m_QueueTables indexer by owner and QUEUE_TABLE, so queue
        // tables have to be populated before queues.
        m_Queues.Add(new Queue(owner, name, Database)
        {
            QueueTable = m_QueueTables[owner, (string)reader["QUEUE_TABLE"]],
            QueueType = queueType,
            MaxRetries = Convert.ToInt32(reader["MAX_RETRIES"]),
            RetryDelay = Convert.ToInt32(reader["RETRY_DELAY"]),
            Retention = CastOrParseDecimal(reader["RETENTION"]),
            Comment = EscapeComment(reader["USER_COMMENT"] as string)
        });
    }

    /// <summary>
    /// Adds a subscriber only when its queue is already in m_Queues; rows for other queues are
    /// ignored. QUEUE_TO_QUEUE is true only for the exact string "TRUE".
    /// </summary>
    private void PopulateQueueSubscriber(IDataReader reader, IScriptExecutor executor)
    {
        if (m_Queues.TryGetValue((string)reader["OWNER"], (string)reader["QUEUE_NAME"], out var queue))
        {
            queue.Subscribers.Add(new Queue.Subscriber(reader["CONSUMER_NAME"] as string, reader["ADDRESS"] as string, Convert.ToInt32(reader["PROTOCOL"]), reader["TRANSFORMATION"] as string, EnumUtils.ParseEnumValue<Queue.DeliveryMode>((string)reader["DELIVERY_MODE"]), reader["QUEUE_TO_QUEUE"].Equals("TRUE")));
        }
    }

    /// <summary>
    /// Builds one scheduler job from a catalog row and converts nullable columns one by one. The
    /// job is built in full before the IgnoreObject check at the end decides whether it is added.
    /// </summary>
    private void PopulateJob(IDataReader reader, IScriptExecutor executor)
    {
        var jobSchemaName = (string)reader["OWNER"];
        var jobObjectName = (string)reader["JOB_NAME"];
        var job = new Job(jobSchemaName, jobObjectName, Database)
        {
            JobName = (string)reader["JOB_NAME"],
            ProgramOwner = reader["PROGRAM_OWNER"] as string,
            ProgramName = reader["PROGRAM_NAME"] as string,
            JobAction = reader["JOB_ACTION"] as string,
            JobType = GetJobType(reader["JOB_TYPE"] as string),
            ScheduleOwner = reader["SCHEDULE_OWNER"] as string,
            ScheduleName = reader["SCHEDULE_NAME"] as string,
            RepeatInterval = StringUtils.EscapeSingleQuotes(reader["REPEAT_INTERVAL"] as string),
            EventCondition = reader["EVENT_CONDITION"] as string
        };
        var startTimeStamp = reader["START_DATE"];
        DateTime dateConverted;
        // StartDate is rendered only when START_DATE has a value and SCHEDULE_NAME is null, so a
        // job that uses a named schedule gets an empty StartDate. Date parts are written without
        // zero padding, so month 3, day 5 and hour 7 appear as 3, 5 and 7, and fractional seconds
        // are dropped.
        if (!(startTimeStamp is DBNull) && reader["SCHEDULE_NAME"] is DBNull)
        {
            dateConverted = (DateTime)startTimeStamp;
            job.StartDate = $"TO_DATE('{dateConverted.Year}-{dateConverted.Month}-{dateConverted.Day} {dateConverted.Hour}:{dateConverted.Minute}:{dateConverted.Second}', 'yyyy-mm-dd hh24:mi:ss')";
        }
        else
        {
            job.StartDate = string.Empty;
        }
        var endTimeStamp = reader["END_DATE"];
        // EndDate uses the same TO_DATE text, but regardless of SCHEDULE_NAME; a null becomes an
        // empty string.
        if (!(endTimeStamp is DBNull))
        {
            dateConverted = (DateTime)endTimeStamp;
            job.EndDate = $"TO_DATE('{dateConverted.Year}-{dateConverted.Month}-{dateConverted.Day} {dateConverted.Hour}:{dateConverted.Minute}:{dateConverted.Second}', 'yyyy-mm-dd hh24:mi:ss')";
        }
        else
        {
            job.EndDate = string.Empty;
        }
        job.JobClass = reader["JOB_CLASS"] as string;
        var scheduleLimit = reader["SCHEDULE_LIMIT"];
        if (!(scheduleLimit is DBNull))
        {
            // A TimeSpan becomes an OracleIntervalDS and any other non-null value becomes null. A
            // DB null leaves ScheduleLimit untouched, unlike MaxRunDuration below, which is set to
            // null.
            job.ScheduleLimit = ((scheduleLimit is TimeSpan timeSpan) ? new OracleIntervalDS(timeSpan) : null);
        }
        var jobPrio = reader["JOB_PRIORITY"];
        byte byteConverted;
        // Priority and weight are parsed from their string form into a byte. Null, text that is
        // not an integer, or a value outside 0 to 255 gives null.
        job.JobPriority = ((!(jobPrio is DBNull) && byte.TryParse(jobPrio.ToString(), out byteConverted)) ? byteConverted : null);
        var jobWeight = reader["JOB_WEIGHT"];
        job.JobWeight = ((!(jobWeight is DBNull) && byte.TryParse(jobWeight.ToString(), out var weight)) ? weight : null);
        var maxRunDuration = reader["MAX_RUN_DURATION"];
        job.MaxRunDuration = ((!(maxRunDuration is DBNull)) ? ((maxRunDuration is TimeSpan maxDur) ? new OracleIntervalDS(maxDur) : null) : null);
        var maxRuns = reader["MAX_RUNS"];
        // MaxRuns and MaxFailures follow the same pattern with int parsing.
        job.MaxRuns = ((!(maxRuns is DBNull) && int.TryParse(maxRuns.ToString(), out var runs)) ? runs : null);
        var maxFailures = reader["MAX_FAILURES"];
        job.MaxFailures = ((!(maxFailures is DBNull) && int.TryParse(maxFailures.ToString(), out var failures)) ? failures : null);
        var loggingLevel = reader["LOGGING_LEVEL"] as string;
        job.LoggingLevel = GetJobLoggingLevel(loggingLevel);
        job.JobClass = reader["JOB_CLASS"] as string;
        var restartable = reader["RESTARTABLE"];
        // These flag columns stay null when the column is DB null. Otherwise they compare
        // upper-cased text with "TRUE", so "true" and "True" both count.
        job.Restartable = ((restartable is DBNull) ? ((bool?)null) : new bool?(((string)restartable).ToUpper() == "TRUE"));
        var stopOnWindowClose = reader["STOP_ON_WINDOW_CLOSE"];
        job.StopOnWindowClose = ((stopOnWindowClose is DBNull) ? ((bool?)null) : new bool?(((string)stopOnWindowClose).ToUpper() == "TRUE"));
        var text = reader["RAISE_EVENTS"] as string;
        job.RaiseEvents = GetJobRaiseEvents(text);
        job.Comments = reader["COMMENTS"] as string;
        var autoDrop = reader["AUTO_DROP"];
        job.AutoDrop = ((autoDrop is DBNull) ? ((bool?)null) : new bool?(((string)autoDrop).ToUpper() == "TRUE"));
        var enabled = reader["ENABLED"];
        job.Enabled = ((enabled is DBNull) ? ((bool?)null) : new bool?(((string)enabled).ToUpper() == "TRUE"));
        var instanceId = reader["INSTANCE_ID"];
        // INSTANCE_ID is parsed as an int and then widened to long, so a value beyond the int
        // range gives null.
        job.InstanceId = ((!(instanceId is DBNull) && int.TryParse(instanceId.ToString(), out var intConv)) ? ((long?)intConv) : null);
        job.CredentialOwner = reader["CREDENTIAL_OWNER"] as string;
        job.CredentialName = reader["CREDENTIAL_NAME"] as string;
        job.DestinationOwner = reader["DESTINATION_OWNER"] as string;
        job.Destination = reader["DESTINATION"] as string;
        job.DatabaseRole = reader["DATABASE_ROLE"] as string;
        var allowRunsInRestrictedMode = reader["ALLOW_RUNS_IN_RESTRICTED_MODE"];
        // Unlike the other flags, a DB null here becomes false rather than null.
        if (!(allowRunsInRestrictedMode is DBNull))
        {
            job.AllowRunsInRestrictedMode = ((string)allowRunsInRestrictedMode).ToUpper() == "TRUE";
        }
        else
        {
            job.AllowRunsInRestrictedMode = false;
        }
        // IgnoreObject is checked against the job's Name; ignored jobs are not added.
        if (!IgnoreObject(job.Name))
        {
            m_Jobs.Add(job);
        }
    }

    /// <summary>
    /// Matches the catalog text exactly; null or any unlisted value gives UNDEFINED.
    /// </summary>
    private static JobType GetJobType(string jobType)
    {
        return jobType switch
        {
            "PLSQL_BLOCK" => JobType.PLSQL_BLOCK,
            "STORED_PROCEDURE" => JobType.STORED_PROCEDURE,
            "CHAIN" => JobType.CHAIN,
            "EXTERNAL_SCRIPT" => JobType.EXTERNAL_SCRIPT,
            "SQL_SCRIPT" => JobType.SQL_SCRIPT,
            _ => JobType.UNDEFINED,
        };
    }

    /// <summary>
    /// Matches the logging level exactly, including the space in "FAILED RUNS"; null or any other
    /// value gives UNDEFINED.
    /// </summary>
    private static JobLoggingLevel GetJobLoggingLevel(string loggingLevel)
    {
        return loggingLevel switch
        {
            "OFF" => JobLoggingLevel.LOGGING_OFF,
            "FAILED RUNS" => JobLoggingLevel.LOGGING_FAILED_RUNS,
            "RUNS" => JobLoggingLevel.LOGGING_RUNS,
            "FULL" => JobLoggingLevel.LOGGING_FULL,
            _ => JobLoggingLevel.UNDEFINED,
        };
    }

    /// <summary>
    /// Splits at the first comma and calls itself on both halves, so
    /// "JOB_STARTED,JOB_FAILED,JOB_BROKEN" becomes JOB_STARTED | (JOB_FAILED | JOB_BROKEN). A piece
    /// that matches no name adds UNDEFINED to the combined flags.
    /// </summary>
    private static JobRaiseEvents GetJobRaiseEvents(string raiseEvents)
    {
        var commaPos = 0;
        // A null input leaves commaPos at 0, so nothing is split and the result is UNDEFINED.
        if (raiseEvents != null)
        {
            commaPos = raiseEvents.IndexOf(',');
        }
        // When several events are listed, each is read on its own and their flags are combined,
        // so JOB_SUCCEEDED,JOB_FAILED,JOB_STOPPED gives JOB_RUN_COMPLETED. A leading comma
        // (position 0) leaves the string unchanged.
        if (commaPos > 0)
        {
            return GetJobRaiseEvents(raiseEvents.Substring(0, commaPos)) | GetJobRaiseEvents(raiseEvents.Substring(commaPos + 1));
        }
        // Single names are matched exactly and case-sensitively. A space left after a comma stays
        // in the piece, so it matches no arm here.
        return raiseEvents switch
        {
            "JOB_STARTED" => JobRaiseEvents.JOB_STARTED,
            "JOB_SUCCEEDED" => JobRaiseEvents.JOB_SUCCEEDED,
            "JOB_FAILED" => JobRaiseEvents.JOB_FAILED,
            "JOB_BROKEN" => JobRaiseEvents.JOB_BROKEN,
            "JOB_COMPLETED" => JobRaiseEvents.JOB_COMPLETED,
            "JOB_STOPPED" => JobRaiseEvents.JOB_STOPPED,
            "JOB_SCH_LIM_REACHED" => JobRaiseEvents.JOB_SCH_LIM_REACHED,
            "JOB_DISABLED" => JobRaiseEvents.JOB_DISABLED,
            "JOB_CHAIN_STALLED" => JobRaiseEvents.JOB_CHAIN_STALLED,
            "JOB_STARTED,JOB_SUCCEEDED,JOB_FAILED,JOB_BROKEN,JOB_COMPLETED,JOB_STOPPED,JOB_SCH_LIM_REACHED,JOB_DISABLED,JOB_CHAIN_STALLED" => JobRaiseEvents.JOB_ALL_EVENTS,
            "JOB_SUCCEEDED,JOB_FAILED,JOB_STOPPED" => JobRaiseEvents.JOB_RUN_COMPLETED,
            _ => JobRaiseEvents.UNDEFINED,
        };
    }
}
