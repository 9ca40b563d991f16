/*
 * Converts scheduler job objects to and from XML elements. ReadObject builds a Job from the header
 * attributes, registers its id in the shared DeserializerState, then passes each child element to
 * ProcessJobElement, which sets one property for each element name it knows. WriteObject writes
 * the same header and then one child element per property. Null strings and empty nullables are
 * left out, so an absent element on read leaves the property at its default. Booleans are written
 * in lowercase and enums by name, so the reader's parsers accept them.
 */
using System;
using System.Xml;
using System.Xml.XPath;
using ZalriLio.Oracle.Common.DataSources;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer.Serializers
{
    [Serializer(typeof(IJob))]
    [Deserializer(typeof(IJob), typeof(ILiveDatabase))]
    internal class JobSerializer : ISerializer<IJob>, IDeserializer<IJob, ILiveDatabase>
    {
        public IJob ReadObject(XPathNavigator n, ILiveDatabase parent, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            // CreateNavigator gives a separate navigator on the same node, so reading the header
            // cannot move n, which ReadElementChildrenList still needs positioned at the job
            // element; the third header value is discarded.
            DatabaseSerializer.ReadHeaderAttributes(n.CreateNavigator(), out var schema, out var name, out var _, out var id);
            var job = new Job(schema, name, parent);
            // The id is registered before the children are read, so the state already knows the
            // job under this id while its child elements are processed.
            state.AddObjectID(id, job);
            DatabaseSerializer.ReadElementChildrenList<Job>(n, job, ProcessJobElement, state, filteringDataSource);
            // Called once per job, after every child element has been applied.
            state.ObjectProcessed();
            return job;
        }

        /// <summary>
        /// The reader dispatches on element name, so the order of elements here does not matter to
        /// it; what matters is that an optional value is left out rather than written empty,
        /// because an empty maxRuns element, for example, would make ValueAsInt throw on read.
        /// </summary>
        public void WriteObject(XmlWriter writer, IJob job, SerializerState state)
        {
            DatabaseSerializer.WriteHeaderAttributes(writer, (ISchemaObject)job, 1u, state.GetObjectID((ISchemaObject)job));
            // JobStyle is always written, unlike the optional strings below; it is not read back, as
            // Job.JobStyle is always REGULAR.
            writer.WriteElementString("jobStyle", job.JobStyle);
            // A null string produces no element; an empty string still produces an empty element,
            // which reads back as an empty string, not null.
            WriteElementString(writer, "programOwner", job.ProgramOwner);
            WriteElementString(writer, "programName", job.ProgramName);
            WriteElementString(writer, "jobAction", job.JobAction);
            // Written unconditionally by enum name, which ProcessJobElement parses back
            // case-insensitively.
            writer.WriteElementString("jobType", job.JobType.ToString());
            WriteElementString(writer, "scheduleOwner", job.ScheduleOwner);
            WriteElementString(writer, "scheduleName", job.ScheduleName);
            WriteElementString(writer, "repeatInterval", job.RepeatInterval);
            WriteElementString(writer, "eventCondition", job.EventCondition);
            WriteElementString(writer, "startDate", job.StartDate);
            WriteElementString(writer, "endDate", job.EndDate);
            WriteElementString(writer, "jobClass", job.JobClass);
            // Written with OracleIntervalDS.ToString and parsed back with
            // OracleIntervalDS.TryParse; text that fails to parse is dropped on read.
            if (job.ScheduleLimit.HasValue)
            {
                writer.WriteElementString("scheduleLimit", job.ScheduleLimit.Value.ToString());
            }
            // Priority and weight are bytes, so their text is always in 0–255 and passes
            // byte.TryParse when read back.
            if (job.JobPriority.HasValue)
            {
                writer.WriteElementString("jobPriority", job.JobPriority.Value.ToString());
            }
            if (job.JobWeight.HasValue)
            {
                writer.WriteElementString("jobWeight", job.JobWeight.Value.ToString());
            }
            if (job.MaxRunDuration.HasValue)
            {
                writer.WriteElementString("maxRunDuration", job.MaxRunDuration.Value.ToString());
            }
            if (job.MaxRuns.HasValue)
            {
                writer.WriteElementString("maxRuns", job.MaxRuns.Value.ToString());
            }
            if (job.MaxFailures.HasValue)
            {
                writer.WriteElementString("maxFailures", job.MaxFailures.Value.ToString());
            }
            // Logging level and raise events have no null state and are always written by enum
            // name.
            writer.WriteElementString("loggingLevel", job.LoggingLevel.ToString());
            if (job.Restartable.HasValue)
            {
                // ToString on a bool? that has a value gives "True" or "False"; lowercasing yields
                // "true" or "false", the forms ValueAsBoolean accepts.
                writer.WriteElementString("restartable", job.Restartable.ToString().ToLower());
            }
            if (job.StopOnWindowClose.HasValue)
            {
                writer.WriteElementString("stopOnWindowClose", job.StopOnWindowClose.ToString().ToLower());
            }
            writer.WriteElementString("raiseEvents", job.RaiseEvents.ToString());
            if (job.Comments != null)
            {
                // Written through XmlUtils.WriteString and read back through the matching
                // XmlUtils.ReadString.
                XmlUtils.WriteString(writer, "comments", job.Comments);
            }
            if (job.AutoDrop.HasValue)
            {
                writer.WriteElementString("autoDrop", job.AutoDrop.ToString().ToLower());
            }
            if (job.Enabled.HasValue)
            {
                writer.WriteElementString("enabled", job.Enabled.ToString().ToLower());
            }
            if (job.FollowDefaultTimezone.HasValue)
            {
                writer.WriteElementString("followDefaultTimezone", job.FollowDefaultTimezone.ToString().ToLower());
            }
            if (job.InstanceId.HasValue)
            {
                // A long value, read back with ValueAsLong.
                writer.WriteElementString("instanceId", job.InstanceId.Value.ToString());
            }
            WriteElementString(writer, "credentialOwner", job.CredentialOwner);
            WriteElementString(writer, "credentialName", job.CredentialName);
            WriteElementString(writer, "destinationOwner", job.DestinationOwner);
            WriteElementString(writer, "destination", job.Destination);
            WriteElementString(writer, "databaseRole", job.DatabaseRole);
            if (job.AllowRunsInRestrictedMode.HasValue)
            {
                writer.WriteElementString("allowRunsInRestrictedMode", job.AllowRunsInRestrictedMode.ToString().ToLower());
            }
        }

        /// <summary>
        /// The attribute parameter holds the element name; null values are skipped, so a null
        /// property and an absent element match on a round trip.
        /// </summary>
        private static void WriteElementString(XmlWriter writer, string attribute, string value)
        {
            if (value != null)
            {
                writer.WriteElementString(attribute, value);
            }
        }

        /// <summary>
        /// Called once per child element, with n positioned on it; names not listed fall through
        /// the switch and are ignored, so extra elements do not stop the load.
        /// </summary>
        private static void ProcessJobElement(XPathNavigator n, Job job, DeserializerState state, IFilteringDataSource filteringDataSource)
        {
            switch (n.Name)
            {
                case "programOwner":
                    job.ProgramOwner = n.Value;
                    break;
                case "programName":
                    job.ProgramName = n.Value;
                    break;
                case "jobAction":
                    job.JobAction = n.Value;
                    break;
                case "jobType":
                    // Enum.TryParse with ignoreCase accepts a member name in any casing and also
                    // numeric text; on failure JobType keeps the value the constructor gave it.
                    if (Enum.TryParse<JobType>(n.Value, ignoreCase: true, out var jobType))
                    {
                        job.JobType = jobType;
                    }
                    break;
                case "scheduleOwner":
                    job.ScheduleOwner = n.Value;
                    break;
                case "scheduleName":
                    job.ScheduleName = n.Value;
                    break;
                case "repeatInterval":
                    job.RepeatInterval = n.Value;
                    break;
                case "eventCondition":
                    job.EventCondition = n.Value;
                    break;
                case "startDate":
                    job.StartDate = n.Value;
                    break;
                case "endDate":
                    job.EndDate = n.Value;
                    break;
                case "jobClass":
                    job.JobClass = n.Value;
                    break;
                case "scheduleLimit":
                    // On a failed parse ScheduleLimit stays unset; the interval variable is reused
                    // for maxRunDuration below.
                    if (Devart.Data.Oracle.OracleIntervalDS.TryParse(n.Value, out var interval))
                    {
                        job.ScheduleLimit = interval;
                    }
                    break;
                case "jobPriority":
                    // A value outside 0–255, e.g. 300, fails byte.TryParse and leaves JobPriority
                    // unset instead of throwing.
                    if (byte.TryParse(n.Value, out var priority))
                    {
                        job.JobPriority = priority;
                    }
                    break;
                case "jobWeight":
                    if (byte.TryParse(n.Value, out var weight))
                    {
                        job.JobWeight = weight;
                    }
                    break;
                case "maxRunDuration":
                    if (Devart.Data.Oracle.OracleIntervalDS.TryParse(n.Value, out interval))
                    {
                        job.MaxRunDuration = interval;
                    }
                    break;
                case "maxRuns":
                    // Unlike the TryParse cases, ValueAsInt throws a FormatException on text that
                    // is not an integer, so a bad maxRuns value stops the read.
                    job.MaxRuns = n.ValueAsInt;
                    break;
                case "maxFailures":
                    job.MaxFailures = n.ValueAsInt;
                    break;
                case "loggingLevel":
                    if (Enum.TryParse<JobLoggingLevel>(n.Value, ignoreCase: true, out var loggingLevel))
                    {
                        job.LoggingLevel = loggingLevel;
                    }
                    break;
                case "restartable":
                    // ValueAsBoolean accepts only true, false, 1 and 0 after trimming; any other
                    // text, including "True", throws.
                    job.Restartable = n.ValueAsBoolean;
                    break;
                case "stopOnWindowClose":
                    job.StopOnWindowClose = n.ValueAsBoolean;
                    break;
                case "raiseEvents":
                    if (Enum.TryParse<JobRaiseEvents>(n.Value, ignoreCase: true, out var raiseEvents))
                    {
                        job.RaiseEvents = raiseEvents;
                    }
                    break;
                case "comments":
                    // Read through XmlUtils.ReadString, which pairs with the XmlUtils.WriteString
                    // call in WriteObject.
                    job.Comments = XmlUtils.ReadString(n);
                    break;
                case "autoDrop":
                    job.AutoDrop = n.ValueAsBoolean;
                    break;
                case "enabled":
                    job.Enabled = n.ValueAsBoolean;
                    break;
                case "followDefaultTimezone":
                    job.FollowDefaultTimezone = n.ValueAsBoolean;
                    break;
                case "instanceId":
                    // Read as a 64-bit value, matching the long written in WriteObject.
                    job.InstanceId = n.ValueAsLong;
                    break;
                case "credentialOwner":
                    job.CredentialOwner = n.Value;
                    break;
                case "credentialName":
                    job.CredentialName = n.Value;
                    break;
                case "destinationOwner":
                    job.DestinationOwner = n.Value;
                    break;
                case "destination":
                    job.Destination = n.Value;
                    break;
                case "databaseRole":
                    job.DatabaseRole = n.Value;
                    break;
                case "allowRunsInRestrictedMode":
                    job.AllowRunsInRestrictedMode = n.ValueAsBoolean;
                    break;
            }
        }
    }
}
