/*
 * Compares a job definition from the source schema with its counterpart in the target schema and
 * records, per property, whether the two differ. CompareProperties sets 27 boolean flags by
 * comparing each pair of values with !=. It turns the status to Different if any flag is set, then
 * passes that status to BothComparison, which compares the job action text as PL/SQL.
 * CompareSourceProperties and CompareTargetProperties set the same 27 flags to true without
 * reading any values. The flags have private setters, so they hold whatever the last of these
 * methods wrote.
 */
using System;
using Devart.Data.Oracle;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.Comparison.Differences
{
    /// <summary>
    /// Exposes the result of one job comparison as read-only flags; auto-properties start false, so
    /// every flag reads false until one of the comparison methods below runs.
    /// </summary>
    [Difference(typeof(IJob))]
    public sealed class JobDifference : SchemaObjectDifference<IJob>
    { 

        /// <summary>
        /// Internal, so only code in this assembly can create an instance; the comparison and both
        /// job objects go straight to the base constructor.
        /// </summary>
        internal JobDifference(DatabaseComparison comparison, IJob source, IJob target) : base(comparison, source, target) {}

        public bool JobDifferent { get; private set; }

        public bool JobActionDifferent { get; private set; }

        /// <summary>
        /// Gets the action flag from SqlComparator.PlsqlDifferent, passing the comparison's
        /// OwnerMapping and the current state. It only ever raises s to Different: an equal action
        /// leaves s as the caller set it, so a Different already produced by the property flags is
        /// never reset to Equal.
        /// </summary>
        void BothComparison(ComparisonState state, ref ComparisonStatus s)
        {
            JobActionDifferent = SqlComparator.PlsqlDifferent(ObjectInSource.JobAction, ObjectInTarget.JobAction, Comparison.OwnerMapping, state);
            if (JobActionDifferent)
                s = ComparisonStatus.Different;
        }

        public bool JobStyleDifferent { get; private set; }

        public bool ProgramNameDifferent { get; private set; }

        public bool JobTypeDifferent { get; private set; }

        public bool ScheduleNameDifferent { get; private set; }

        public bool RepeatIntervalDifferent { get; private set; }

        public bool EventConditionDifferent { get; private set; }

        public bool StartDateDifferent { get; private set; }

        public bool EndDateDifferent { get; private set; }

        public bool JobClassDifferent { get; private set; }

        public bool ScheduleLimitDifferent { get; private set; }

        public bool JobPriorityDifferent { get; private set; }

        public bool JobWeightDifferent { get; private set; }

        public bool MaxRunDurationDifferent { get; private set; }

        public bool MaxRunsDifferent { get; private set; }

        public bool MaxFailuresDifferent { get; private set; }

        public bool LoggingLevelDifferent { get; private set; }

        public bool RestartableDifferent { get; private set; }

        public bool StopOnWindowCloseDifferent { get; private set; }

        public bool RaiseEventsDifferent { get; private set; }

        public bool CommentsDifferent { get; private set; }

        public bool AutoDropDifferent { get; private set; }

        public bool EnabledDifferent { get; private set; }

        public bool FollowDefaultTimezoneDifferent { get; private set; }

        public bool InstanceIdDifferent { get; private set; }

        public bool CredentialNameDifferent { get; private set; }

        public bool DestinationDifferent { get; private set; }

        public bool AllowRunsInRestrictedModeDifferent { get; private set; }

        /// <summary>
        /// Computes every property flag first, folds them into one status, then lets BothComparison
        /// add the action result. Example: only Comments differ, so CommentsDifferent is true and
        /// status becomes Different; BothComparison then keeps it Different even if the actions
        /// match.
        /// </summary>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            // Stays Equal only when all 27 flags are false and PlsqlDifferent reports no change in
            // the action.
            var status = ComparisonStatus.Equal;

            // For string-typed properties, != compares contents ordinally and case-sensitively, so
            // values differing only in letter case count as different, as does null on one side
            // against a value on the other.
            JobStyleDifferent = ObjectInSource.JobStyle != ObjectInTarget.JobStyle;
            ProgramNameDifferent = ObjectInSource.ProgramName != ObjectInTarget.ProgramName;
            JobTypeDifferent = ObjectInSource.JobType != ObjectInTarget.JobType;
            ScheduleNameDifferent = ObjectInSource.ScheduleName != ObjectInTarget.ScheduleName;
            RepeatIntervalDifferent = ObjectInSource.RepeatInterval != ObjectInTarget.RepeatInterval;
            EventConditionDifferent = ObjectInSource.EventCondition != ObjectInTarget.EventCondition;
            StartDateDifferent = ObjectInSource.StartDate != ObjectInTarget.StartDate;
            EndDateDifferent = ObjectInSource.EndDate != ObjectInTarget.EndDate;
            JobClassDifferent = ObjectInSource.JobClass != ObjectInTarget.JobClass;
            ScheduleLimitDifferent = ObjectInSource.ScheduleLimit != ObjectInTarget.ScheduleLimit;
            JobPriorityDifferent = ObjectInSource.JobPriority != ObjectInTarget.JobPriority;
            JobWeightDifferent = ObjectInSource.JobWeight != ObjectInTarget.JobWeight;
            MaxRunDurationDifferent = ObjectInSource.MaxRunDuration != ObjectInTarget.MaxRunDuration;
            MaxRunsDifferent = ObjectInSource.MaxRuns != ObjectInTarget.MaxRuns;
            MaxFailuresDifferent = ObjectInSource.MaxFailures != ObjectInTarget.MaxFailures;
            LoggingLevelDifferent = ObjectInSource.LoggingLevel != ObjectInTarget.LoggingLevel;
            RestartableDifferent = ObjectInSource.Restartable != ObjectInTarget.Restartable;
            StopOnWindowCloseDifferent = ObjectInSource.StopOnWindowClose != ObjectInTarget.StopOnWindowClose;
            RaiseEventsDifferent = ObjectInSource.RaiseEvents != ObjectInTarget.RaiseEvents;
            CommentsDifferent = ObjectInSource.Comments != ObjectInTarget.Comments;
            AutoDropDifferent = ObjectInSource.AutoDrop != ObjectInTarget.AutoDrop;
            EnabledDifferent = ObjectInSource.Enabled != ObjectInTarget.Enabled;
            FollowDefaultTimezoneDifferent = ObjectInSource.FollowDefaultTimezone != ObjectInTarget.FollowDefaultTimezone;
            InstanceIdDifferent = ObjectInSource.InstanceId != ObjectInTarget.InstanceId;
            CredentialNameDifferent = ObjectInSource.CredentialName != ObjectInTarget.CredentialName;
            DestinationDifferent = ObjectInSource.Destination != ObjectInTarget.Destination;
            AllowRunsInRestrictedModeDifferent = ObjectInSource.AllowRunsInRestrictedMode != ObjectInTarget.AllowRunsInRestrictedMode;

            // The status test always passes at this point because status was just set to Equal, so
            // the outcome depends only on the 27 flags.
            if (status == ComparisonStatus.Equal && (
                JobStyleDifferent
                || ProgramNameDifferent
                || JobTypeDifferent
                || ScheduleNameDifferent
                || RepeatIntervalDifferent
                || EventConditionDifferent
                || StartDateDifferent
                || EndDateDifferent
                || JobClassDifferent
                || ScheduleLimitDifferent
                || JobPriorityDifferent
                || JobWeightDifferent
                || MaxRunDurationDifferent
                || MaxRunsDifferent
                || MaxFailuresDifferent
                || LoggingLevelDifferent
                || RestartableDifferent
                || StopOnWindowCloseDifferent
                || RaiseEventsDifferent
                || CommentsDifferent
                || AutoDropDifferent
                || EnabledDifferent
                || FollowDefaultTimezoneDifferent
                || InstanceIdDifferent
                || CredentialNameDifferent
                || DestinationDifferent
                || AllowRunsInRestrictedModeDifferent
                ))
            {
                status = ComparisonStatus.Different;
            }

            // Runs after the flag check so that it receives the status already computed and can
            // only add to it.
            BothComparison(state, ref status);

            return status;
        }

        /// <summary>
        /// Sets the 27 property flags compared in CompareProperties to true without reading
        /// ObjectInSource or ObjectInTarget; JobActionDifferent is not among them and keeps
        /// whatever value it already had.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            JobStyleDifferent = true;
            ProgramNameDifferent = true;
            JobTypeDifferent = true;
            ScheduleNameDifferent = true;
            RepeatIntervalDifferent = true;
            EventConditionDifferent = true;
            StartDateDifferent = true;
            EndDateDifferent = true;
            JobClassDifferent = true;
            ScheduleLimitDifferent = true;
            JobPriorityDifferent = true;
            JobWeightDifferent = true;
            MaxRunDurationDifferent = true;
            MaxRunsDifferent = true;
            MaxFailuresDifferent = true;
            LoggingLevelDifferent = true;
            RestartableDifferent = true;
            StopOnWindowCloseDifferent = true;
            RaiseEventsDifferent = true;
            CommentsDifferent = true;
            AutoDropDifferent = true;
            EnabledDifferent = true;
            FollowDefaultTimezoneDifferent = true;
            InstanceIdDifferent = true;
            CredentialNameDifferent = true;
            DestinationDifferent = true;
            AllowRunsInRestrictedModeDifferent = true;
        }

        /// <summary>
        /// Sets exactly the same 27 flags to true as CompareSourceProperties and, likewise, leaves
        /// JobActionDifferent as it was.
        /// </summary>
        protected override void CompareTargetProperties(ComparisonState state)
        {
            JobStyleDifferent = true;
            ProgramNameDifferent = true;
            JobTypeDifferent = true;
            ScheduleNameDifferent = true;
            RepeatIntervalDifferent = true;
            EventConditionDifferent = true;
            StartDateDifferent = true;
            EndDateDifferent = true;
            JobClassDifferent = true;
            ScheduleLimitDifferent = true;
            JobPriorityDifferent = true;
            JobWeightDifferent = true;
            MaxRunDurationDifferent = true;
            MaxRunsDifferent = true;
            MaxFailuresDifferent = true;
            LoggingLevelDifferent = true;
            RestartableDifferent = true;
            StopOnWindowCloseDifferent = true;
            RaiseEventsDifferent = true;
            CommentsDifferent = true;
            AutoDropDifferent = true;
            EnabledDifferent = true;
            FollowDefaultTimezoneDifferent = true;
            InstanceIdDifferent = true;
            CredentialNameDifferent = true;
            DestinationDifferent = true;
            AllowRunsInRestrictedModeDifferent = true;
        }
    }
}
