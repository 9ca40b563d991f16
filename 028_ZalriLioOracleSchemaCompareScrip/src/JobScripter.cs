/*
 * Builds DBMS_SCHEDULER PL/SQL anonymous blocks, as text, that create, alter or drop a scheduler
 * job. GetJobBody writes one CREATE_JOB call with whichever optional parameters are set, then
 * always appends a SET_ATTRIBUTE or SET_ATTRIBUTE_NULL call for each of twelve extended
 * attributes. GetAlterJobBody walks a JobDifference and writes a call only for attributes flagged
 * as different, always taking values from ObjectInSource. Every object name goes through the
 * IObjectMapper helpers, and skipExcludeSchemaName chooses between a schema-dot-name join and the
 * mapper's own qualified form. Each attribute call is written in three steps (header helper, value
 * line, AddFinishLineToStringWriter), and that order must be kept.
 */
using System;
using System.ComponentModel;
using ZalriLio.Oracle.Utils;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using StringWriter = ZalriLio.Oracle.Utils.StringWriter;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    /// <summary>
    /// Holds no state. Every method writes into a StringWriter it creates or is given, so public
    /// calls are independent of each other.
    /// </summary>
    public static class JobScripter
    {
        /// <summary>
        /// Indent placed before each named parameter of the CREATE_JOB call.
        /// </summary>
        private const string c_FormatNameColumn = "   ";
        /// <summary>
        /// One tab before "=&gt;". It is used after longer parameter names such as schedule_name
        /// and repeat_interval, and after ",value" for name-valued attributes.
        /// </summary>
        private const string c_FormatValuesColumnShort = "\t";
        /// <summary>
        /// Two tabs before "=&gt;". It is used after shorter parameter names so the arrows of
        /// consecutive lines roughly line up.
        /// </summary>
        private const string c_FormatValuesColumn = "\t\t";

        /// <summary>
        /// Delegates with endWithSlash false, so the script ends at "END;" with no slash line.
        /// </summary>
        public static RegionCollection ScriptObject(IJob job, IScriptInformation scriptInfo)
        {
            return ScriptObject(job, scriptInfo, false);
        }

        /// <summary>
        /// The returned collection always holds exactly one ObjectCreation region containing the
        /// full create block. skipExcludeSchemaName is left at its default of false, so names use
        /// the mapper's GetMappedFQN form.
        /// </summary>
        public static RegionCollection ScriptObject(IJob job, IScriptInformation scriptInfo, bool endWithSlash)
        {
            var regions = new RegionCollection
            {
                new Region(RegionNames.ObjectCreation, GetJobBody(job, scriptInfo, endWithSlash))
            };

            return regions;
        }

        /// <summary>
        /// With skipExcludeSchemaName true, the mapped schema and mapped name are joined with a
        /// dot. If the mapper returns schema HR and name NIGHTLY unchanged, the result is
        /// "HR.NIGHTLY". With false, GetMappedFQN alone decides the text. Typed as ISchemaObject,
        /// so only Schema and Name are read.
        /// </summary>
        private static string GetJobFullName(ISchemaObject job, IObjectMapper scriptInfo, bool skipExcludeSchemaName)
        {
            return skipExcludeSchemaName
                ? scriptInfo.GetMappedSchema(job.Schema) + "." + scriptInfo.GetMappedName(job.Name)
                : scriptInfo.GetMappedFQN(job.Schema, job.Name);
        }

        /// <summary>
        /// Same two-way mapping as GetJobFullName, applied to ProgramOwner and ProgramName instead
        /// of the job's own schema and name.
        /// </summary>
        private static string GetJobFullProgramName(IJob job, IObjectMapper scriptInfo, bool skipExcludeSchemaName)
        {
            return skipExcludeSchemaName
                ? scriptInfo.GetMappedSchema(job.ProgramOwner) + "." + scriptInfo.GetMappedName(job.ProgramName)
                : scriptInfo.GetMappedFQN(job.ProgramOwner, job.ProgramName);
        }

        /// <summary>
        /// Same mapping for the schedule, using ScheduleOwner and ScheduleName.
        /// </summary>
        private static string GetJobFullScheduleName(IJob job, IObjectMapper scriptInfo, bool skipExcludeSchemaName)
        {
            return skipExcludeSchemaName
                ? scriptInfo.GetMappedSchema(job.ScheduleOwner) + "." + scriptInfo.GetMappedName(job.ScheduleName)
                : scriptInfo.GetMappedFQN(job.ScheduleOwner, job.ScheduleName);
        }

        /// <summary>
        /// Same mapping for the credential, using CredentialOwner and CredentialName.
        /// </summary>
        private static string GetJobFullCredentialName(IJob job, IObjectMapper scriptInfo, bool skipExcludeSchemaName)
        {
            return skipExcludeSchemaName
                ? scriptInfo.GetMappedSchema(job.CredentialOwner) + "." + scriptInfo.GetMappedName(job.CredentialName)
                : scriptInfo.GetMappedFQN(job.CredentialOwner, job.CredentialName);
        }

        /// <summary>
        /// Same mapping for the destination, using DestinationOwner and Destination.
        /// </summary>
        private static string GetJobFullDestinationName(IJob job, IObjectMapper scriptInfo, bool skipExcludeSchemaName)
        {
            return skipExcludeSchemaName
                ? scriptInfo.GetMappedSchema(job.DestinationOwner) + "." + scriptInfo.GetMappedName(job.Destination)
                : scriptInfo.GetMappedFQN(job.DestinationOwner, job.Destination);
        }

        /// <summary>
        /// Opens a SET_ATTRIBUTE call and writes its name and attribute lines, each ending in a
        /// newline. The caller must then Append a ",value" line with no trailing newline and finish
        /// with AddFinishLineToStringWriter. Without that, the call is left unclosed.
        /// </summary>
        private static void AddAlterStatementAndJobName(IScriptInformation scriptInformation, IJob job, bool skipExcludeSchemaName, StringWriter stringWriter, string attributeName)
        {
            // The leading blank line separates this call from preceding text, such as "BEGIN" in
            // GetAlterJobBody or the previous call's closing.
            stringWriter.AppendLine();
            stringWriter.AppendLine("DBMS_SCHEDULER.SET_ATTRIBUTE(");
            stringWriter.AppendLine("   name\t\t\t=> '" + GetJobFullName(job, scriptInformation, skipExcludeSchemaName) + "'");
            stringWriter.AppendLine("   ,attribute" + c_FormatValuesColumn + "=> '" + attributeName + "'");
        }

        /// <summary>
        /// Header for SET_ATTRIBUTE_NULL. That procedure takes no value, so callers go straight to
        /// AddFinishLineToStringWriter after this.
        /// </summary>
        private static void AddAlterNullStatementAndJobName(IScriptInformation scriptInformation, IJob job, bool skipExcludeSchemaName, StringWriter stringWriter, string attributeName)
        {
            stringWriter.AppendLine();
            stringWriter.AppendLine("DBMS_SCHEDULER.SET_ATTRIBUTE_NULL(");
            stringWriter.AppendLine("   name\t\t\t=> '" + GetJobFullName(job, scriptInformation, skipExcludeSchemaName) + "'");
            stringWriter.AppendLine("   ,attribute" + c_FormatValuesColumn + "=> '" + attributeName + "'");
        }

        /// <summary>
        /// Closes a call. After a value written with Append, ");" lands on the value's own line.
        /// After a null header, whose last line already ended, it stands alone. The trailing blank
        /// line spaces out consecutive calls.
        /// </summary>
        private static void AddFinishLineToStringWriter(StringWriter sw)
        {
            sw.AppendLine(");");
            sw.AppendLine();
        }

        /// <summary>
        /// Produces the complete create script as a single BEGIN ... END; block. Each optional
        /// parameter is written as a newline followed by an Append of a comma-led line, so job_name
        /// is the only parameter without a leading comma and must stay first.
        /// </summary>
        public static string GetJobBody(IJob job, IScriptInformation scriptInfo, bool endSpecificationWithSlash, bool skipExcludeSchemaName = false)
        {
            var sw = new StringWriter();

            // The block opened here stays open through all the attribute calls below, so creation
            // and attribute settings run as one anonymous block.
            sw.AppendLine("BEGIN DBMS_SCHEDULER.CREATE_JOB(");
            sw.Append(c_FormatNameColumn + "job_name" + c_FormatValuesColumn + "=> '" +
                      GetJobFullName(job, scriptInfo, skipExcludeSchemaName) + "'");

            // IsNullOrWhiteSpace means a program name made only of spaces is treated as absent and
            // produces no program_name line.
            if (!string.IsNullOrWhiteSpace(job.ProgramName))
            {
                sw.AppendLine();
                sw.Append(c_FormatNameColumn + ",program_name\t=> '" + 
                    GetJobFullProgramName(job, scriptInfo, skipExcludeSchemaName) + "'");
            }

            // The action text goes through SchemaMapObjectScripter.SchemaMapObjectText together
            // with the job and mapper, then has its single quotes escaped because it is placed
            // inside a quoted literal. The two branches differ only in passing
            // skipExcludeSchemaName: true.
            if (!string.IsNullOrWhiteSpace(job.JobAction))
            {
                sw.AppendLine();
                if (skipExcludeSchemaName)
                {
                    sw.Append(c_FormatNameColumn + ",job_action" + c_FormatValuesColumn + "=> '" + 
                        (StringUtils.EscapeSingleQuotes(SchemaMapObjectScripter.SchemaMapObjectText(
                            job.JobAction, scriptInfo, job, skipExcludeSchemaName: true))) + "'");
                }
                else
                {
                    sw.Append(c_FormatNameColumn + ",job_action" + c_FormatValuesColumn + "=> '" + 
                        (StringUtils.EscapeSingleQuotes(SchemaMapObjectScripter.SchemaMapObjectText(
                            job.JobAction, scriptInfo, job)))  + "'");
                }
            }

            // An UNDEFINED job type writes no job_type line at all. Any other value is turned into
            // text by the enum's TypeConverter.
            if (job.JobType != JobType.UNDEFINED)
            {
                //TypeConverter to return associated string values for enumeration
                TypeConverter t = TypeDescriptor.GetConverter(job.JobType);
                // The converter result is cast to string, so the converter registered for JobType
                // has to produce a string for every defined member.
                string s = (string) t.ConvertTo(job.JobType, typeof(string));
                sw.AppendLine();
                sw.Append(c_FormatNameColumn + ",job_type" + c_FormatValuesColumn + "=> '" + s + "'");
            }

            // A named schedule takes precedence. When ScheduleName is set, repeat_interval,
            // start_date and end_date are never written, even if they hold values.
            if (!string.IsNullOrWhiteSpace(job.ScheduleName))
            {
                sw.AppendLine();
                sw.Append(c_FormatNameColumn + ",schedule_name"+ c_FormatValuesColumnShort + "=> '" + GetJobFullScheduleName(job, scriptInfo, skipExcludeSchemaName) + "'");
            }
            else
            {
                // Inline schedule path: each of the three parameters is written independently, and
                // only when present.
                if (!string.IsNullOrWhiteSpace(job.RepeatInterval))
                {
                    sw.AppendLine();
                    // The repeat interval is quoted but not escaped, so it is written exactly as
                    // stored.
                    sw.Append(c_FormatNameColumn + ",repeat_interval" + c_FormatValuesColumnShort + "=> '" + job.RepeatInterval + "'");
                }

                // start_date and end_date are written unquoted after "=>", so StartDate and
                // EndDate must already be SQL expression text. These checks use IsNullOrEmpty, so
                // a whitespace-only value would still be written.
                if (!string.IsNullOrEmpty(job.StartDate))
                {
                    sw.AppendLine();
                    sw.Append(c_FormatNameColumn + ",start_date" + c_FormatValuesColumn + "=> " + job.StartDate);
                }

                if (!string.IsNullOrEmpty(job.EndDate))
                {
                    sw.AppendLine();
                    sw.Append(c_FormatNameColumn + ",end_date" + c_FormatValuesColumn + "=> " + job.EndDate);
                }
            }

            // The event condition is quote-escaped and wrapped in quotes, as in GetAlterJobBody.
            if (!string.IsNullOrWhiteSpace(job.EventCondition))
            {
                sw.AppendLine();
                // The condition is escaped with EscapeSingleQuotes, unlike repeat_interval and
                // job_class.
                sw.Append(c_FormatNameColumn + ",event_condition" + c_FormatValuesColumn + "=> '" + StringUtils.EscapeSingleQuotes(job.EventCondition) + "'");
            }

            if (!string.IsNullOrWhiteSpace(job.JobClass))
            {
                sw.AppendLine();
                // The job class is quoted as stored, with no mapping or escaping.
                sw.Append(c_FormatNameColumn + ",job_class" + c_FormatValuesColumn + "=> '" + job.JobClass + "'");
            }

            if (!string.IsNullOrWhiteSpace(job.Comments))
            {
                sw.AppendLine();
                // Comments are escaped so embedded single quotes do not end the literal early.
                sw.Append(c_FormatNameColumn + ",comments" + c_FormatValuesColumn + "=> '" + StringUtils.EscapeSingleQuotes(job.Comments) + "'");
            }

            if (job.AutoDrop != null)
            {
                sw.AppendLine();
                // AutoDrop is only written when not null. ToString gives "True" or "False", and
                // ToUpper turns that into the unquoted PL/SQL literal TRUE or FALSE.
                sw.Append(c_FormatNameColumn + ",auto_drop" + c_FormatValuesColumn + "=> " + job.AutoDrop.ToString().ToUpper());
            }

            if (job.Enabled != null)
            {
                sw.AppendLine();
                // Enabled uses the same null check and TRUE/FALSE formatting as auto_drop.
                sw.Append(c_FormatNameColumn + ",enabled" + c_FormatValuesColumn + "=> " + job.Enabled.ToString().ToUpper());
            }

            if (!string.IsNullOrWhiteSpace(job.CredentialName))
            {
                sw.AppendLine();
                // The credential name is mapped through the same owner-and-name rules as the job
                // name.
                sw.Append(c_FormatNameColumn + ",credential_name\t=> '" + 
                    GetJobFullCredentialName(job, scriptInfo, skipExcludeSchemaName) + "'");
            }

            if (!string.IsNullOrWhiteSpace(job.Destination))
            {
                sw.AppendLine();
                // The destination is written as destination_name, using the mapped
                // DestinationOwner and Destination.
                sw.Append(c_FormatNameColumn + ",destination_name\t=> '" + 
                    GetJobFullDestinationName(job, scriptInfo, skipExcludeSchemaName) + "'");
            }

            // Ends the last parameter line, then closes CREATE_JOB on its own line.
            sw.AppendLine();
            sw.AppendLine(");");

            // Writes a PL/SQL comment line inside the block, separating creation from the
            // attribute calls.
            sw.AppendLine("-- Altering");

            // The twelve attribute helpers run unconditionally in a fixed order. A null or
            // UNDEFINED value therefore becomes an explicit SET_ATTRIBUTE_NULL call rather than
            // being left out.
            AddAlterStatementForJobPriority(scriptInfo, job, skipExcludeSchemaName, sw);

            AddAlterStatementForJobWeight(scriptInfo, job, skipExcludeSchemaName, sw);

            AddAlterStatementForScheduleLimit(scriptInfo, job, skipExcludeSchemaName, sw);

            AddAlterStatementForMaxRunDuration(scriptInfo, job, skipExcludeSchemaName, sw);

            AddAlterStatementForMaxRuns(scriptInfo, job, skipExcludeSchemaName, sw);

            AddAlterStatementForMaxFailures(scriptInfo, job, skipExcludeSchemaName, sw);

            AddAlterStatementForLoggingLevel(scriptInfo, job, skipExcludeSchemaName, sw);

            AddAlterStatementForRestartable(scriptInfo, job, skipExcludeSchemaName, sw);

            AddAlterStatementForStopOnWindowClose(scriptInfo, job, skipExcludeSchemaName, sw);

            AddAlterStatementForRaiseEvents(scriptInfo, job, skipExcludeSchemaName, sw);

            AddAlterStatementForInstanceId(scriptInfo, job, skipExcludeSchemaName, sw);

            AddAlterStatementForAllowRunsInRestrictedMode(scriptInfo, job, skipExcludeSchemaName, sw);

            // "END;" is appended without a newline, so the script text ends exactly there unless a
            // slash is requested.
            sw.Append("END;");

            // When requested, a "/" is placed on its own line after END; as the block terminator
            // used by Oracle command-line tools.
            if (endSpecificationWithSlash)
            {
                sw.AppendLine();
                sw.Append("/");
            }

            return sw.ToString();
        }

        /// <summary>
        /// Builds one block containing only the calls needed for attributes whose difference flags
        /// are set. Values always come from ObjectInSource, so running the result moves the
        /// target's job toward the source's definition.
        /// </summary>
        public static string GetAlterJobBody(IScriptInformation scriptInfo, JobDifference diff, bool skipExcludeSchemaName = false)
        {
            var sw = new StringWriter();

            {
                //NOTE: http://docs.oracle.com/cd/B19306_01/appdev.102/b14258/d_sched.htm#i200877

                sw.Append("BEGIN");

                // Shared pattern for string attributes: a non-empty source value is set with
                // SET_ATTRIBUTE, and an empty or null one is cleared with SET_ATTRIBUTE_NULL.
                // Either way the call is closed once after the branch.
                if (diff.ProgramNameDifferent)
                {
                    // Uses IsNullOrEmpty, whereas GetJobBody uses IsNullOrWhiteSpace. A
                    // whitespace-only program name is therefore set here but omitted on create.
                    if (!string.IsNullOrEmpty(diff.ObjectInSource.ProgramName))
                    {
                        AddAlterStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "program_name");
                        sw.Append("   ,value" + c_FormatValuesColumnShort + "=> '" + GetJobFullProgramName(diff.ObjectInSource, scriptInfo, skipExcludeSchemaName) + "'");
                    }
                    else
                    {
                        AddAlterNullStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "program_name");
                    }

                    AddFinishLineToStringWriter(sw);
                }

                // The action is mapped and escaped exactly as in GetJobBody, so create and alter
                // produce the same text for the same action.
                if (diff.JobActionDifferent)
                {
                    if (!string.IsNullOrEmpty(diff.ObjectInSource.JobAction))
                    {
                        // job_action is passed as the attribute name. The value line below uses
                        // the two-tab column, like the other plain values.
                        AddAlterStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "job_action");
                        if (skipExcludeSchemaName)
                        {
                            sw.Append("   ,value" + c_FormatValuesColumn + "=> '" + 
                                (StringUtils.EscapeSingleQuotes(SchemaMapObjectScripter.SchemaMapObjectText(
                                    diff.ObjectInSource.JobAction, scriptInfo, diff.ObjectInSource, 
                                    skipExcludeSchemaName: true))) + "'");
                        }
                        else
                        {
                            sw.Append("   ,value" + c_FormatValuesColumn + "=> '" + 
                                (StringUtils.EscapeSingleQuotes(SchemaMapObjectScripter.SchemaMapObjectText(
                                    diff.ObjectInSource.JobAction, scriptInfo, diff.ObjectInSource))) + "'");
                        }
                        
                    }
                    else
                    {
                        AddAlterNullStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "job_action");
                    }

                    AddFinishLineToStringWriter(sw);
                }

                // An UNDEFINED type in the source clears job_type. Any other value is converted
                // with the enum's TypeConverter, as on create.
                if (diff.JobTypeDifferent)
                {
                    if (diff.ObjectInSource.JobType != JobType.UNDEFINED)
                    {
                        AddAlterStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "job_type");
                        //TypeConverter to return associated string values for enumeration
                        TypeConverter t = TypeDescriptor.GetConverter(diff.ObjectInSource.JobType);
                        string s = (string) t.ConvertTo(diff.ObjectInSource.JobType, typeof(string));
                        sw.Append("   ,value" + c_FormatValuesColumn + "=> '" + s + "'");
                    }
                    else
                    {
                        AddAlterNullStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "job_type");
                    }

                    AddFinishLineToStringWriter(sw);
                }

                // The order depends on the schedule transition. When the source uses a named
                // schedule and the target does not, inline parameter changes are written before
                // schedule_name is set. In every other case, schedule_name is written first.
                // Neither helper writes anything unless its own difference flags are set.
                if (!string.IsNullOrEmpty(diff.ObjectInSource.ScheduleName) && string.IsNullOrEmpty(diff.ObjectInTarget.ScheduleName))
                {
                    UpdateInlineScheduleParameters(scriptInfo, diff, skipExcludeSchemaName, sw);

                    UpdateScheduleName(scriptInfo, diff, skipExcludeSchemaName, sw);
                }
                else
                {
                    UpdateScheduleName(scriptInfo, diff, skipExcludeSchemaName, sw);

                    UpdateInlineScheduleParameters(scriptInfo, diff, skipExcludeSchemaName, sw);
                }

                // The event condition is quote-escaped and wrapped in quotes, as in GetJobBody.
                if (diff.EventConditionDifferent)
                {
                    // A non-empty source condition is escaped and set. An empty or null one clears
                    // the attribute.
                    if (!string.IsNullOrEmpty(diff.ObjectInSource.EventCondition))
                    {
                        AddAlterStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "event_condition");
                        sw.Append("   ,value" + c_FormatValuesColumn + "=> '" + StringUtils.EscapeSingleQuotes(diff.ObjectInSource.EventCondition) + "'");
                    }
                    else
                    {
                        AddAlterNullStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "event_condition");
                    }

                    AddFinishLineToStringWriter(sw);
                }

                // From here, each extended attribute helper runs only when its flag is set. This
                // differs from GetJobBody, which always writes all of them.
                if (diff.JobPriorityDifferent)
                {
                    AddAlterStatementForJobPriority(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw);
                }

                if (diff.JobWeightDifferent)
                {
                    AddAlterStatementForJobWeight(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw);
                }

                if (diff.ScheduleLimitDifferent)
                {
                    AddAlterStatementForScheduleLimit(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw);
                }

                if (diff.MaxRunDurationDifferent)
                {
                    AddAlterStatementForMaxRunDuration(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw);
                }

                if (diff.MaxRunsDifferent)
                {
                    AddAlterStatementForMaxRuns(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw);
                }

                if (diff.MaxFailuresDifferent)
                {
                    AddAlterStatementForMaxFailures(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw);
                }

                if (diff.LoggingLevelDifferent)
                {
                    AddAlterStatementForLoggingLevel(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw);
                }

                if (diff.RestartableDifferent)
                {
                    AddAlterStatementForRestartable(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw);
                }

                if (diff.StopOnWindowCloseDifferent)
                {
                    AddAlterStatementForStopOnWindowClose(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw);
                }

                if (diff.RaiseEventsDifferent)
                {
                    AddAlterStatementForRaiseEvents(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw);
                }

                // The job class is set quoted as stored when present, and cleared otherwise.
                if (diff.JobClassDifferent)
                {
                    if (!string.IsNullOrEmpty(diff.ObjectInSource.JobClass))
                    {
                        AddAlterStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "job_class");
                        sw.Append("   ,value" + c_FormatValuesColumn + "=> '" + diff.ObjectInSource.JobClass + "'");
                    }
                    else
                    {
                        AddAlterNullStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "job_class");
                    }

                    AddFinishLineToStringWriter(sw);
                }

                // Comments are escaped when set, and cleared when the source has none.
                if (diff.CommentsDifferent)
                {
                    if (!string.IsNullOrEmpty(diff.ObjectInSource.Comments))
                    {
                        AddAlterStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "comments");
                        sw.Append("   ,value" + c_FormatValuesColumn + "=> '" + StringUtils.EscapeSingleQuotes(diff.ObjectInSource.Comments) + "'");
                    }
                    else
                    {
                        AddAlterNullStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "comments");
                    }

                    AddFinishLineToStringWriter(sw);
                }

                // HasValue distinguishes an explicit TRUE or FALSE, written unquoted in upper
                // case, from null, which is cleared with SET_ATTRIBUTE_NULL.
                if (diff.AutoDropDifferent)
                {
                    if(diff.ObjectInSource.AutoDrop.HasValue)
                    {
                        AddAlterStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "auto_drop");
                        sw.Append("   ,value" + c_FormatValuesColumn + "=> " + diff.ObjectInSource.AutoDrop.ToString().ToUpper());
                    }
                    else
                    {
                        AddAlterNullStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "auto_drop");
                    }

                    AddFinishLineToStringWriter(sw);
                }

                // Enablement uses the ENABLE and DISABLE procedures rather than SET_ATTRIBUTE. A
                // source value of null writes nothing, even when the flag says enabled differs.
                if (diff.EnabledDifferent)
                {
                    if (diff.ObjectInSource.Enabled.HasValue && diff.ObjectInSource.Enabled.Value)
                    {
                        EnableJob(scriptInfo, diff, skipExcludeSchemaName, sw);
                    }
                    else if (diff.ObjectInSource.Enabled.HasValue)
                    {
                        DisableJob(scriptInfo, diff, skipExcludeSchemaName, sw);
                    }
                }

                // instance_id is written only when flagged, through the same helper GetJobBody
                // uses.
                if (diff.InstanceIdDifferent)
                {
                    AddAlterStatementForInstanceId(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw);
                }

                // The credential is mapped through GetJobFullCredentialName when present, and
                // cleared otherwise.
                if (diff.CredentialNameDifferent)
                {
                    if (!string.IsNullOrEmpty(diff.ObjectInSource.CredentialName))
                    {
                        AddAlterStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "credential_name");
                        sw.Append("   ,value" + c_FormatValuesColumnShort + "=> '" + 
                            GetJobFullCredentialName(diff.ObjectInSource, scriptInfo, skipExcludeSchemaName) + "'");
                    }
                    else
                    {
                        AddAlterNullStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "credential_name");
                    }

                    AddFinishLineToStringWriter(sw);
                }

                // The destination is set under the attribute name destination_name when present,
                // and cleared otherwise.
                if (diff.DestinationDifferent)
                {
                    if (!string.IsNullOrEmpty(diff.ObjectInSource.Destination))
                    {
                        AddAlterStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "destination_name");
                        sw.Append("   ,value" + c_FormatValuesColumnShort + "=> '" +
                            GetJobFullDestinationName(diff.ObjectInSource, scriptInfo, skipExcludeSchemaName) + "'");
                    }
                    else
                    {
                        AddAlterNullStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "destination_name");
                    }

                    AddFinishLineToStringWriter(sw);
                }

                // Only written when flagged. The helper itself has no null branch.
                if (diff.AllowRunsInRestrictedModeDifferent)
                {
                    AddAlterStatementForAllowRunsInRestrictedMode(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw);
                }

                // Closes the block with no trailing newline and no slash option, unlike
                // GetJobBody.
                sw.Append("END;");
            }

            return sw.ToString();
        }

        /// <summary>
        /// Writes a DISABLE call naming the source job. Because the name line ends with a newline,
        /// ");" lands on its own line.
        /// </summary>
        private static void DisableJob(IScriptInformation scriptInfo, JobDifference diff, bool skipExcludeSchemaName, StringWriter sw)
        {
            sw.AppendLine();
            sw.AppendLine("DBMS_SCHEDULER.DISABLE(");
            sw.AppendLine("   name\t\t\t=> '" + 
                GetJobFullName(diff.ObjectInSource, scriptInfo, skipExcludeSchemaName) + "'");
            AddFinishLineToStringWriter(sw);
        }

        /// <summary>
        /// Writes an ENABLE call with the same layout as DisableJob.
        /// </summary>
        private static void EnableJob(IScriptInformation scriptInfo, JobDifference diff, bool skipExcludeSchemaName, StringWriter sw)
        {
            sw.AppendLine();
            sw.AppendLine("DBMS_SCHEDULER.ENABLE(");
            sw.AppendLine("   name\t\t\t=> '" + 
                GetJobFullName(diff.ObjectInSource, scriptInfo, skipExcludeSchemaName) + "'");
            AddFinishLineToStringWriter(sw);
        }

        /// <summary>
        /// True only when both source and target schedule names are non-null. An empty string
        /// counts as present here, unlike the IsNullOrEmpty checks elsewhere.
        /// </summary>
        private static bool UsingScheduleName(JobDifference diff)
        {
            return diff.ObjectInSource.ScheduleName != null && diff.ObjectInTarget.ScheduleName != null;
        }

        /// <summary>
        /// Writes start_date, end_date and repeat_interval changes, each only when its own
        /// difference flag is set. GetAlterJobBody calls this either before or after
        /// UpdateScheduleName.
        /// </summary>
        private static void UpdateInlineScheduleParameters(IScriptInformation scriptInfo, JobDifference diff, bool skipExcludeSchemaName, StringWriter sw)
        {
            // A start date change is skipped whenever both sides have a schedule name. end_date
            // and repeat_interval below have no such condition and depend only on their flags.
            if (diff.StartDateDifferent && !UsingScheduleName(diff))
            {
                // start_date is cleared when the source has no start date, and also whenever the
                // source has a non-null ScheduleName. For example, source ScheduleName "S", target
                // null, and StartDateDifferent true produce SET_ATTRIBUTE_NULL for start_date even
                // if the source StartDate is set.
                if (string.IsNullOrEmpty(diff.ObjectInSource.StartDate) || diff.ObjectInSource.ScheduleName != null)
                {
                    AddAlterNullStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "start_date");
                }
                else
                {
                    AddAlterStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "start_date");
                    // The start date is appended unquoted, matching GetJobBody, so it must already
                    // be expression text.
                    sw.Append("   ,value" + c_FormatValuesColumn + "=> " + diff.ObjectInSource.StartDate);
                }

                AddFinishLineToStringWriter(sw);
            }

            if (diff.EndDateDifferent)
            {
                if (!string.IsNullOrEmpty(diff.ObjectInSource.EndDate))
                {
                    AddAlterStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "end_date");
                    // The end date is also unquoted, and is set or cleared on EndDateDifferent
                    // alone.
                    sw.Append("   ,value" + c_FormatValuesColumn + "=> " + diff.ObjectInSource.EndDate);
                }
                else
                {
                    AddAlterNullStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "end_date");
                }

                AddFinishLineToStringWriter(sw);
            }

            if (diff.RepeatIntervalDifferent)
            {
                if (!string.IsNullOrEmpty(diff.ObjectInSource.RepeatInterval))
                {
                    AddAlterStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "repeat_interval");
                    // The repeat interval is quoted but not escaped, the same as on create.
                    sw.Append("   ,value" + c_FormatValuesColumn + "=> '" + diff.ObjectInSource.RepeatInterval + "'");
                }
                else
                {
                    AddAlterNullStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "repeat_interval");
                }

                AddFinishLineToStringWriter(sw);
            }
        }

        /// <summary>
        /// Sets or clears schedule_name. Because it returns immediately when the flag is unset,
        /// both call orders in GetAlterJobBody are harmless when the schedule name is unchanged.
        /// </summary>
        private static void UpdateScheduleName(IScriptInformation scriptInfo, JobDifference diff,
            bool skipExcludeSchemaName, StringWriter sw)
        {
            if (!diff.ScheduleNameDifferent)
                return;

            // A non-empty source name is mapped with GetJobFullScheduleName and set. Otherwise the
            // attribute is cleared.
            if (!string.IsNullOrEmpty(diff.ObjectInSource.ScheduleName))
            {
                AddAlterStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "schedule_name");
                sw.Append("   ,value" + c_FormatValuesColumnShort + "=> '" + 
                    GetJobFullScheduleName(diff.ObjectInSource, scriptInfo, skipExcludeSchemaName) + "'");
            }
            else
            {
                AddAlterNullStatementAndJobName(scriptInfo, diff.ObjectInSource, skipExcludeSchemaName, sw, "schedule_name");
            }

            AddFinishLineToStringWriter(sw);
        }

        /// <summary>
        /// Shared shape for the extended attribute helpers: a present value gives SET_ATTRIBUTE
        /// with the value unquoted, a null gives SET_ATTRIBUTE_NULL, and the call is always closed.
        /// The priority is written with its default ToString text.
        /// </summary>
        private static void AddAlterStatementForJobPriority(IScriptInformation scriptInfo, IJob job, bool skipExcludeSchemaName, StringWriter sw)
        {
            if (job.JobPriority != null)
            {
                AddAlterStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "job_priority");
                sw.Append("   ,value" + c_FormatValuesColumn + "=> " + job.JobPriority.ToString());
            }
            else
            {
                AddAlterNullStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "job_priority");
            }

            AddFinishLineToStringWriter(sw);
        }
        /// <summary>
        /// The weight is written unquoted from ToString when non-null, and cleared otherwise.
        /// </summary>
        private static void AddAlterStatementForJobWeight(IScriptInformation scriptInfo, IJob job, bool skipExcludeSchemaName, StringWriter sw)
        {
            if (job.JobWeight != null)
            {
                AddAlterStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "job_weight");
                sw.Append("   ,value" + c_FormatValuesColumn + "=> " + job.JobWeight.ToString());
            }
            else
            {
                AddAlterNullStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "job_weight");
            }

            AddFinishLineToStringWriter(sw);
        }
        /// <summary>
        /// A non-null schedule limit is cast to Devart's OracleIntervalDS and written as a
        /// TO_DSINTERVAL literal built from days, hours, minutes and seconds.
        /// </summary>
        private static void AddAlterStatementForScheduleLimit(IScriptInformation scriptInfo, IJob job, bool skipExcludeSchemaName, StringWriter sw)
        {
            if (job.ScheduleLimit != null)
            {
                var priorityValue = (Devart.Data.Oracle.OracleIntervalDS) job.ScheduleLimit;
                AddAlterStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "schedule_limit");
                // Fields are written without padding. For example, Days 1, Hours 2, Minutes 30 and
                // Seconds 0 give TO_DSINTERVAL('1 2:30:0').
                sw.Append("   ,value" + c_FormatValuesColumn + string.Format("=> TO_DSINTERVAL('{0} {1}:{2}:{3}')", priorityValue.Days, priorityValue.Hours, priorityValue.Minutes, priorityValue.Seconds));
            }
            else
            {
                AddAlterNullStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "schedule_limit");
            }

            AddFinishLineToStringWriter(sw);
        }
        /// <summary>
        /// Same interval formatting as schedule_limit, applied to max_run_duration. The local name
        /// priorityValue is reused, but it holds the run duration.
        /// </summary>
        private static void AddAlterStatementForMaxRunDuration(IScriptInformation scriptInfo, IJob job, bool skipExcludeSchemaName, StringWriter sw)
        {
            if (job.MaxRunDuration != null)
            {
                var priorityValue = (Devart.Data.Oracle.OracleIntervalDS)job.MaxRunDuration;
                AddAlterStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "max_run_duration");
                sw.Append("   ,value" + c_FormatValuesColumn + string.Format("=> TO_DSINTERVAL('{0} {1}:{2}:{3}')", priorityValue.Days, priorityValue.Hours, priorityValue.Minutes, priorityValue.Seconds));
            }
            else
            {
                AddAlterNullStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "max_run_duration");
            }

            AddFinishLineToStringWriter(sw);
        }
        /// <summary>
        /// The maximum run count is written unquoted when set, and cleared when null.
        /// </summary>
        private static void AddAlterStatementForMaxRuns(IScriptInformation scriptInfo, IJob job, bool skipExcludeSchemaName, StringWriter sw)
        {
            if (job.MaxRuns != null)
            {
                AddAlterStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "max_runs");
                sw.Append("   ,value" + c_FormatValuesColumn + "=> " + job.MaxRuns.ToString());
            }
            else
            {
                AddAlterNullStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "max_runs");
            }

            AddFinishLineToStringWriter(sw);
        }
        /// <summary>
        /// The maximum failure count is written the same way as max_runs.
        /// </summary>
        private static void AddAlterStatementForMaxFailures(IScriptInformation scriptInfo, IJob job, bool skipExcludeSchemaName, StringWriter sw)
        {
            if (job.MaxFailures != null)
            {
                AddAlterStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "max_failures");
                sw.Append("   ,value" + c_FormatValuesColumn + "=> " + job.MaxFailures.ToString());
            }
            else
            {
                AddAlterNullStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "max_failures");
            }

            AddFinishLineToStringWriter(sw);
        }
        private static void AddAlterStatementForLoggingLevel(IScriptInformation scriptInfo, IJob job, bool skipExcludeSchemaName, StringWriter sw)
        {
            // JobLoggingLevel.UNDEFINED is scripted as a null attribute. Any other level is written as
            // a DBMS_SCHEDULER package constant named by the enum's converted string.
            if (job.LoggingLevel != JobLoggingLevel.UNDEFINED)
            {
                //TypeConverter to return associated string values for enumeration
                TypeConverter t = TypeDescriptor.GetConverter(job.LoggingLevel);
                string s = (string) t.ConvertTo(job.LoggingLevel, typeof(string));
                AddAlterStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "logging_level");
                sw.Append("   ,value" + c_FormatValuesColumn + "=> DBMS_SCHEDULER." + s);
            }
            else
            {
                AddAlterNullStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "logging_level");
            }

            AddFinishLineToStringWriter(sw);
        }
        /// <summary>
        /// The value is written as unquoted TRUE or FALSE via ToString and ToUpper when not null,
        /// and cleared otherwise.
        /// </summary>
        private static void AddAlterStatementForStopOnWindowClose(IScriptInformation scriptInfo, IJob job, bool skipExcludeSchemaName, StringWriter sw)
        {
            if (job.StopOnWindowClose != null)
            {
                AddAlterStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "stop_on_window_close");
                sw.Append("   ,value" + c_FormatValuesColumn + "=> " + job.StopOnWindowClose.ToString().ToUpper());
            }
            else
            {
                AddAlterNullStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "stop_on_window_close");
            }

            AddFinishLineToStringWriter(sw);
        }
        private static void AddAlterStatementForRaiseEvents(IScriptInformation scriptInfo, IJob job, bool skipExcludeSchemaName, StringWriter sw)
        {
            // RaiseEvents is written as its integer value, so a combination of flags becomes their
            // summed number. JobRaiseEvents.UNDEFINED is scripted as null.
            if (job.RaiseEvents != JobRaiseEvents.UNDEFINED)
            {
                var intValue = (int) job.RaiseEvents;
                AddAlterStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "raise_events");
                sw.Append("   ,value" + c_FormatValuesColumn + "=> " + intValue.ToString());
            }
            else
            {
                AddAlterNullStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "raise_events");
            }

            AddFinishLineToStringWriter(sw);
        }
        /// <summary>
        /// Restartable uses the same TRUE/FALSE formatting and null clearing as
        /// stop_on_window_close.
        /// </summary>
        private static void AddAlterStatementForRestartable(IScriptInformation scriptInfo, IJob job, bool skipExcludeSchemaName, StringWriter sw)
        {
            if (job.Restartable != null)
            {
                AddAlterStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "restartable");
                sw.Append("   ,value" + c_FormatValuesColumn + "=> " + job.Restartable.ToString().ToUpper());
            }
            else
            {
                AddAlterNullStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "restartable");
            }

            AddFinishLineToStringWriter(sw);
        }
        /// <summary>
        /// The instance id is written unquoted from ToString when present, and cleared when null.
        /// </summary>
        private static void AddAlterStatementForInstanceId(IScriptInformation scriptInfo, IJob job, bool skipExcludeSchemaName, StringWriter sw)
        {
            if (job.InstanceId != null)
            {
                AddAlterStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "instance_id");
                sw.Append("   ,value" + c_FormatValuesColumn + "=> " + job.InstanceId.ToString());
            }
            else
            {
                AddAlterNullStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "instance_id");
            }

            AddFinishLineToStringWriter(sw);
        }
        /// <summary>
        /// There is no null branch. The attribute is always set, with its ToString text
        /// upper-cased, so a true value is written as TRUE.
        /// </summary>
        private static void AddAlterStatementForAllowRunsInRestrictedMode(IScriptInformation scriptInfo, IJob job, bool skipExcludeSchemaName, StringWriter sw)
        {
            AddAlterStatementAndJobName(scriptInfo, job, skipExcludeSchemaName, sw, "allow_runs_in_restricted_mode");
            sw.Append("   ,value" + c_FormatValuesColumn + "=> " + job.AllowRunsInRestrictedMode.ToString().ToUpper());
            AddFinishLineToStringWriter(sw);
        }

        /// <summary>
        /// Produces a single DROP_JOB call inside its own BEGIN ... END; block. Line breaks are
        /// written as literal carriage-return/line-feed pairs rather than through the StringWriter.
        /// Only the mapped job name is passed, with no slash line.
        /// </summary>
        public static string GetDropJobBody(IJob job, IScriptInformation scriptInfo, bool skipExcludeSchemaName = false)
        {
            return $"BEGIN DBMS_SCHEDULER.DROP_JOB(\r\n   job_name        =>'{GetJobFullName(job, scriptInfo, skipExcludeSchemaName)}');\r\nEND;";
        }
    }
}
