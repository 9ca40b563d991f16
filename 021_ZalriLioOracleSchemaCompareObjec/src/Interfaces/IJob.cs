/*
 * Models a scheduler job. Three enums give its type, the events it raises and its logging level,
 * and IJob exposes every job attribute read-only. Most properties are tagged ComparisonType.Parent
 * and JobName is tagged None. ProgramOwner, JobAction, ScheduleOwner, CredentialOwner,
 * DestinationOwner and DatabaseRole carry no Comparison attribute. The schedule limit and maximum
 * run duration are held as the OracleIntervalDS struct from Devart.Data.Oracle.
 */
using System;
using Devart.Data.Oracle;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces
{
    /// <summary>
    /// Values are numbered explicitly, and UNDEFINED is 0, so a default-initialized JobType reads
    /// as UNDEFINED.
    /// </summary>
    public enum JobType
    {
        UNDEFINED = 0,
        PLSQL_BLOCK = 1,
        STORED_PROCEDURE = 2,
        CHAIN = 3,
        EXTERNAL_SCRIPT = 4,
        SQL_SCRIPT = 5,
        BACKUP_SCRIPT = 6,
    }

    /// <summary>
    /// Each single event is a distinct power of two from 1 to 256, so events can be combined with
    /// bitwise OR even though the enum has no [Flags] attribute.
    /// </summary>
    public enum JobRaiseEvents
    {
        UNDEFINED = 0,
        JOB_STARTED = 1,
        JOB_SUCCEEDED = 2,
        JOB_FAILED = 4,
        JOB_BROKEN = 8,
        JOB_COMPLETED = 16,
        JOB_STOPPED = 32,
        JOB_SCH_LIM_REACHED = 64,
        JOB_DISABLED = 128,
        JOB_CHAIN_STALLED = 256,
        /// <summary>
        /// 511 is the OR of all nine single events: 1+2+4+8+16+32+64+128+256.
        /// </summary>
        JOB_ALL_EVENTS = 511,
        /// <summary>
        /// 38 is JOB_STOPPED (32) | JOB_FAILED (4) | JOB_SUCCEEDED (2).
        /// </summary>
        JOB_RUN_COMPLETED = 38,
    }

    /// <summary>
    /// Levels are numbered 1 to 4, and 0 is kept for UNDEFINED, so a default value reads as
    /// UNDEFINED.
    /// </summary>
    public enum JobLoggingLevel
    {
        UNDEFINED = 0,
        LOGGING_OFF = 1,
        LOGGING_FAILED_RUNS = 2,
        LOGGING_RUNS = 3,
        LOGGING_FULL = 4,
    }

    public interface IJob : ISchemaObject
    {
        [Comparison(ComparisonType.None)]
        string JobName { get; }
        [Comparison(ComparisonType.Parent)]
        string JobStyle { get; }
        string ProgramOwner { get; }
        [Comparison(ComparisonType.Parent)]
        string ProgramName { get; }
        string JobAction { get; }
        [Comparison(ComparisonType.Parent)]
        JobType JobType { get; }
        string ScheduleOwner { get; }
        [Comparison(ComparisonType.Parent)]
        string ScheduleName { get; }
        [Comparison(ComparisonType.Parent)]
        string RepeatInterval { get; }
        [Comparison(ComparisonType.Parent)]
        string EventCondition { get; }
        [Comparison(ComparisonType.Parent)]
        string StartDate { get; }
        [Comparison(ComparisonType.Parent)]
        string EndDate { get; }
        [Comparison(ComparisonType.Parent)]
        string JobClass { get; }
        /// <summary>
        /// A nullable Devart day-to-second interval that is null when no value is held.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        OracleIntervalDS? ScheduleLimit { get; }
        /// <summary>
        /// Being byte?, the value is limited to 0..255, or null.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        byte? JobPriority { get; }
        [Comparison(ComparisonType.Parent)]
        byte? JobWeight { get; }
        [Comparison(ComparisonType.Parent)]
        OracleIntervalDS? MaxRunDuration { get; }
        [Comparison(ComparisonType.Parent)]
        int? MaxRuns { get; }
        [Comparison(ComparisonType.Parent)]
        int? MaxFailures { get; }
        [Comparison(ComparisonType.Parent)]
        JobLoggingLevel LoggingLevel { get; }
        /// <summary>
        /// Nullable booleans keep a third, unset state apart from true and false.
        /// </summary>
        [Comparison(ComparisonType.Parent)]
        bool? Restartable { get; }
        [Comparison(ComparisonType.Parent)]
        bool? StopOnWindowClose { get; }
        [Comparison(ComparisonType.Parent)]
        JobRaiseEvents RaiseEvents { get; }
        [Comparison(ComparisonType.Parent)]
        string Comments { get; }
        [Comparison(ComparisonType.Parent)]
        bool? AutoDrop { get; }
        [Comparison(ComparisonType.Parent)]
        bool? Enabled { get; }
        [Comparison(ComparisonType.Parent)]
        bool? FollowDefaultTimezone { get; }
        [Comparison(ComparisonType.Parent)]
        long? InstanceId { get; }
        string CredentialOwner { get; }
        [Comparison(ComparisonType.Parent)]
        string CredentialName { get; }
        string DestinationOwner { get; }
        [Comparison(ComparisonType.Parent)]
        string Destination { get; }
        string DatabaseRole { get; }
        [Comparison(ComparisonType.Parent)]
        bool? AllowRunsInRestrictedMode { get; }
    }
}
