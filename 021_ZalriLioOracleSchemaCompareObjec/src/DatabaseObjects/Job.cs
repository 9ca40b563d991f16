/*
 * Scheduler job object in which every property declared here has an internal setter, except
 * JobStyle, which always returns "REGULAR". Many options are nullable, so a null value stays
 * distinct from false or zero. The two duration limits use Devart's OracleIntervalDS type.
 */
using Devart.Data.Oracle;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class Job : SchemaObject, IJob
    {
        /// <summary>
        /// Schema, name and database go to the base; every property declared here starts at null or
        /// its enum's zero value until set.
        /// </summary>
        internal Job(string schema, string name, ILiveDatabase database) : base(schema, name, database) { }

        /// <summary>
        /// Kept separate from the inherited Name; nothing here ties the two values together.
        /// </summary>
        public string JobName { get; internal set; }

        /// <summary>
        /// Computed on each read, so no setter can change it.
        /// </summary>
        public string JobStyle { get { return "REGULAR"; } }

        public string ProgramOwner { get; internal set; }

        public string ProgramName { get; internal set; }

        public string JobAction { get; internal set; }

        public JobType JobType { get; internal set; }

        public string ScheduleOwner { get; internal set; }

        public string ScheduleName { get; internal set; }

        public string RepeatInterval { get; internal set; }

        public string EventCondition { get; internal set; }

        public string StartDate { get; internal set; }

        public string EndDate { get; internal set; }

        public string JobClass { get; internal set; }

        public OracleIntervalDS? ScheduleLimit { get; internal set; }

        /// <summary>
        /// Nullable bytes, so a value, when present, lies in 0..255.
        /// </summary>
        public byte? JobPriority { get; internal set; }

        public byte? JobWeight { get; internal set; }

        public OracleIntervalDS? MaxRunDuration { get; internal set; }

        public int? MaxRuns { get; internal set; }

        public int? MaxFailures { get; internal set; }

        public JobLoggingLevel LoggingLevel { get; internal set; }

        public bool? Restartable { get; internal set; }

        public bool? StopOnWindowClose { get; internal set; }

        public JobRaiseEvents RaiseEvents { get; internal set; }

        public string Comments { get; internal set; }

        public bool? AutoDrop { get; internal set; }

        public bool? Enabled { get; internal set; }

        public bool? FollowDefaultTimezone { get; internal set; }

        public long? InstanceId { get; internal set; }

        public string CredentialOwner { get; internal set; }

        public string CredentialName { get; internal set; }

        public string DestinationOwner { get; internal set; }

        public string Destination { get; internal set; }

        public string DatabaseRole { get; internal set; }

        public bool? AllowRunsInRestrictedMode { get; internal set; }
    }
}
