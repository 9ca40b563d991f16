/*
 * Compares one scheduler job between a source and a target schema and records, for each job
 * property, whether the two sides differ. CompareProperties compares most properties with plain
 * inequality and folds those flags into a single ComparisonStatus. It then hands that status to
 * BothComparison, which checks the job action as PL/SQL through SqlComparator using the
 * comparison's owner mapping, and can only raise the status to Different. CompareSourceProperties
 * and CompareTargetProperties read neither side and mark every plain property flag as different.
 * The flags are public read-only results; only the methods in this class set them.
 */
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
    /// <summary>
    /// A sealed difference for IJob. ObjectInSource, ObjectInTarget and Comparison come from the
    /// SchemaObjectDifference base, and every comparison method below reads them.
    /// </summary>
    [Difference(typeof(IJob))]
    public sealed class JobDifference : SchemaObjectDifference<IJob>
    {
        /// <summary>
        /// The constructor is internal, so only code in this assembly can create one. All three
        /// arguments go straight to the base.
        /// </summary>
        internal JobDifference(DatabaseComparison comparison, IJob source, IJob target)
            : base(comparison, source, target)
        {
        }

        public bool JobDifferent
        {
            get;
            private set;
        }

        /// <summary>
        /// Only BothComparison assigns this flag. It stays false until CompareProperties has run.
        /// </summary>
        public bool JobActionDifferent
        {
            get;
            private set;
        }

        /// <summary>
        /// Compares the JobAction of both sides through SqlComparator.PLSQLDifferent instead of
        /// plain inequality, passing the comparison's OwnerMapping and the current state. It only
        /// ever moves s to Different, never back to Equal.
        /// </summary>
        private void BothComparison(ComparisonState state, ref ComparisonStatus s)
        {
            // This is overwritten every time the method runs, so re-running the comparison
            // replaces the earlier result.
            this.JobActionDifferent = SqlComparator.PLSQLDifferent(this.ObjectInSource.JobAction, this.ObjectInTarget.JobAction, this.Comparison.OwnerMapping, state);

            // A false result leaves s untouched, so a Different status already set from the plain
            // property flags is kept.
            if (this.JobActionDifferent)
            {
                s = ComparisonStatus.Different;
            }
        }

        public bool JobStyleDifferent
        {
            get;
            private set;
        }

        public bool ProgramNameDifferent
        {
            get;
            private set;
        }

        public bool JobTypeDifferent
        {
            get;
            private set;
        }

        public bool ScheduleNameDifferent
        {
            get;
            private set;
        }

        public bool RepeatIntervalDifferent
        {
            get;
            private set;
        }

        public bool EventConditionDifferent
        {
            get;
            private set;
        }

        public bool StartDateDifferent
        {
            get;
            private set;
        }

        public bool EndDateDifferent
        {
            get;
            private set;
        }

        public bool JobClassDifferent
        {
            get;
            private set;
        }

        public bool ScheduleLimitDifferent
        {
            get;
            private set;
        }

        public bool JobPriorityDifferent
        {
            get;
            private set;
        }

        public bool JobWeightDifferent
        {
            get;
            private set;
        }

        public bool MaxRunDurationDifferent
        {
            get;
            private set;
        }

        public bool MaxRunsDifferent
        {
            get;
            private set;
        }

        public bool MaxFailuresDifferent
        {
            get;
            private set;
        }

        public bool LoggingLevelDifferent
        {
            get;
            private set;
        }

        public bool RestartableDifferent
        {
            get;
            private set;
        }

        public bool StopOnWindowCloseDifferent
        {
            get;
            private set;
        }

        public bool RaiseEventsDifferent
        {
            get;
            private set;
        }

        public bool CommentsDifferent
        {
            get;
            private set;
        }

        public bool AutoDropDifferent
        {
            get;
            private set;
        }

        public bool EnabledDifferent
        {
            get;
            private set;
        }

        public bool FollowDefaultTimezoneDifferent
        {
            get;
            private set;
        }

        public bool InstanceIdDifferent
        {
            get;
            private set;
        }

        public bool CredentialNameDifferent
        {
            get;
            private set;
        }

        public bool DestinationDifferent
        {
            get;
            private set;
        }

        public bool AllowRunsInRestrictedModeDifferent
        {
            get;
            private set;
        }

        /// <summary>
        /// Reads both ObjectInSource and ObjectInTarget and returns one status for the whole job.
        /// The plain flags are computed first, and the PL/SQL action check comes last.
        /// </summary>
        protected override ComparisonStatus CompareProperties(ComparisonState state)
        {
            // Starts at Equal. Each step below can only change it to Different.
            var status = ComparisonStatus.Equal;

            // Each flag is a plain != between the two sides with no option gating, so all 27 of
            // these properties are always compared. For example, if only MaxRuns differs,
            // MaxRunsDifferent alone is true, the check below sets status to Different, and
            // BothComparison still runs on JobAction.
            this.JobStyleDifferent = this.ObjectInSource.JobStyle != this.ObjectInTarget.JobStyle;
            this.ProgramNameDifferent = this.ObjectInSource.ProgramName != this.ObjectInTarget.ProgramName;
            this.JobTypeDifferent = this.ObjectInSource.JobType != this.ObjectInTarget.JobType;
            this.ScheduleNameDifferent = this.ObjectInSource.ScheduleName != this.ObjectInTarget.ScheduleName;
            this.RepeatIntervalDifferent = this.ObjectInSource.RepeatInterval != this.ObjectInTarget.RepeatInterval;
            this.EventConditionDifferent = this.ObjectInSource.EventCondition != this.ObjectInTarget.EventCondition;
            this.StartDateDifferent = this.ObjectInSource.StartDate != this.ObjectInTarget.StartDate;
            this.EndDateDifferent = this.ObjectInSource.EndDate != this.ObjectInTarget.EndDate;
            this.JobClassDifferent = this.ObjectInSource.JobClass != this.ObjectInTarget.JobClass;
            this.ScheduleLimitDifferent = this.ObjectInSource.ScheduleLimit != this.ObjectInTarget.ScheduleLimit;
            this.JobPriorityDifferent = this.ObjectInSource.JobPriority != this.ObjectInTarget.JobPriority;
            this.JobWeightDifferent = this.ObjectInSource.JobWeight != this.ObjectInTarget.JobWeight;
            this.MaxRunDurationDifferent = this.ObjectInSource.MaxRunDuration != this.ObjectInTarget.MaxRunDuration;
            this.MaxRunsDifferent = this.ObjectInSource.MaxRuns != this.ObjectInTarget.MaxRuns;
            this.MaxFailuresDifferent = this.ObjectInSource.MaxFailures != this.ObjectInTarget.MaxFailures;
            this.LoggingLevelDifferent = this.ObjectInSource.LoggingLevel != this.ObjectInTarget.LoggingLevel;
            this.RestartableDifferent = this.ObjectInSource.Restartable != this.ObjectInTarget.Restartable;
            this.StopOnWindowCloseDifferent = this.ObjectInSource.StopOnWindowClose != this.ObjectInTarget.StopOnWindowClose;
            this.RaiseEventsDifferent = this.ObjectInSource.RaiseEvents != this.ObjectInTarget.RaiseEvents;
            this.CommentsDifferent = this.ObjectInSource.Comments != this.ObjectInTarget.Comments;
            this.AutoDropDifferent = this.ObjectInSource.AutoDrop != this.ObjectInTarget.AutoDrop;
            this.EnabledDifferent = this.ObjectInSource.Enabled != this.ObjectInTarget.Enabled;
            this.FollowDefaultTimezoneDifferent = this.ObjectInSource.FollowDefaultTimezone != this.ObjectInTarget.FollowDefaultTimezone;
            this.InstanceIdDifferent = this.ObjectInSource.InstanceId != this.ObjectInTarget.InstanceId;
            this.CredentialNameDifferent = this.ObjectInSource.CredentialName != this.ObjectInTarget.CredentialName;
            this.DestinationDifferent = this.ObjectInSource.Destination != this.ObjectInTarget.Destination;
            this.AllowRunsInRestrictedModeDifferent = this.ObjectInSource.AllowRunsInRestrictedMode != this.ObjectInTarget.AllowRunsInRestrictedMode;

            // status is still Equal at this point, so this block always runs. Any single true flag
            // is enough to make the job Different.
            if (status == ComparisonStatus.Equal)
            {
                if (this.JobStyleDifferent ||
                    this.ProgramNameDifferent ||
                    this.JobTypeDifferent ||
                    this.ScheduleNameDifferent ||
                    this.RepeatIntervalDifferent ||
                    this.EventConditionDifferent ||
                    this.StartDateDifferent ||
                    this.EndDateDifferent ||
                    this.JobClassDifferent ||
                    this.ScheduleLimitDifferent ||
                    this.JobPriorityDifferent ||
                    this.JobWeightDifferent ||
                    this.MaxRunDurationDifferent ||
                    this.MaxRunsDifferent ||
                    this.MaxFailuresDifferent ||
                    this.LoggingLevelDifferent ||
                    this.RestartableDifferent ||
                    this.StopOnWindowCloseDifferent ||
                    this.RaiseEventsDifferent ||
                    this.CommentsDifferent ||
                    this.AutoDropDifferent ||
                    this.EnabledDifferent ||
                    this.FollowDefaultTimezoneDifferent ||
                    this.InstanceIdDifferent ||
                    this.CredentialNameDifferent ||
                    this.DestinationDifferent ||
                    this.AllowRunsInRestrictedModeDifferent)
                {
                    status = ComparisonStatus.Different;
                }
            }

            // Called last, so the JobAction check sees the status already set by the property
            // flags and can only raise it.
            this.BothComparison(state, ref status);

            return status;
        }

        /// <summary>
        /// Reads neither side and sets every plain property flag true, so a caller reading the
        /// flags sees the whole job as differing. JobActionDifferent is not assigned here and keeps
        /// its current value.
        /// </summary>
        protected override void CompareSourceProperties(ComparisonState state)
        {
            this.JobStyleDifferent = true;
            this.ProgramNameDifferent = true;
            this.JobTypeDifferent = true;
            this.ScheduleNameDifferent = true;
            this.RepeatIntervalDifferent = true;
            this.EventConditionDifferent = true;
            this.StartDateDifferent = true;
            this.EndDateDifferent = true;
            this.JobClassDifferent = true;
            this.ScheduleLimitDifferent = true;
            this.JobPriorityDifferent = true;
            this.JobWeightDifferent = true;
            this.MaxRunDurationDifferent = true;
            this.MaxRunsDifferent = true;
            this.MaxFailuresDifferent = true;
            this.LoggingLevelDifferent = true;
            this.RestartableDifferent = true;
            this.StopOnWindowCloseDifferent = true;
            this.RaiseEventsDifferent = true;
            this.CommentsDifferent = true;
            this.AutoDropDifferent = true;
            this.EnabledDifferent = true;
            this.FollowDefaultTimezoneDifferent = true;
            this.InstanceIdDifferent = true;
            this.CredentialNameDifferent = true;
            this.DestinationDifferent = true;
            this.AllowRunsInRestrictedModeDifferent = true;
        }

        /// <summary>
        /// Sets the same flags as CompareSourceProperties. When a job property is added or removed,
        /// change CompareProperties, its flag check and both of these methods together.
        /// </summary>
        protected override void CompareTargetProperties(ComparisonState state)
        {
            this.JobStyleDifferent = true;
            this.ProgramNameDifferent = true;
            this.JobTypeDifferent = true;
            this.ScheduleNameDifferent = true;
            this.RepeatIntervalDifferent = true;
            this.EventConditionDifferent = true;
            this.StartDateDifferent = true;
            this.EndDateDifferent = true;
            this.JobClassDifferent = true;
            this.ScheduleLimitDifferent = true;
            this.JobPriorityDifferent = true;
            this.JobWeightDifferent = true;
            this.MaxRunDurationDifferent = true;
            this.MaxRunsDifferent = true;
            this.MaxFailuresDifferent = true;
            this.LoggingLevelDifferent = true;
            this.RestartableDifferent = true;
            this.StopOnWindowCloseDifferent = true;
            this.RaiseEventsDifferent = true;
            this.CommentsDifferent = true;
            this.AutoDropDifferent = true;
            this.EnabledDifferent = true;
            this.FollowDefaultTimezoneDifferent = true;
            this.InstanceIdDifferent = true;
            this.CredentialNameDifferent = true;
            this.DestinationDifferent = true;
            this.AllowRunsInRestrictedModeDifferent = true;
        }
    }
}
