namespace ZalriLio.SQLBackup.Engine
{
	using System;
	using System.Collections;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.SqlClient;
	using System.Globalization;
	using System.Text;
	using ZalriLio.SQLBackup.Engine.Jobs;

	/// <summary>
	/// This represents SQL Schedule
	/// </summary>
	public class Schedule: IJobInformationProvider
	{
		private readonly Server m_server;
		private readonly Job m_job;
		private readonly int m_scheduleID;
		private readonly string m_scheduleName;
		private readonly ScheduleFrequencyType m_freqType;
		private readonly int m_freqInterval;
		private readonly ScheduleSubdayFrequencyType m_freqSubdayType;
		private readonly int m_freqSubdayInterval;
		private readonly ScheduleFrequencyRelativeInterval m_freqRelativeInterval;

		private readonly int m_freqRecurranceFactor;

		/// <summary>
		/// Active Start Date is DateTime based version of active_start_date and active_star_time
		/// </summary>
		private readonly DateTime m_activeStartDate;

		/// <summary>
		/// Active End Date is DateTime based version of active_end_date and active_end_time
		/// </summary>
		private readonly DateTime m_activeEndDate = new DateTime(9999, 12, 31);

		/// <summary>
		/// Date Created is DateTime based version of date_created
		/// </summary>
		private readonly DateTime m_dateCreated;

		/// <summary>
		/// Next Run Date is DateTime based version of active_start_date: active_start_time with freq settings applied.
		/// </summary>
		private readonly DateTime m_nextRunDate;
		private readonly bool m_enabled = true;

		private readonly List<Job> m_jobInformation;

		/// <summary>
		/// Track whether we are editing the object, can only call BeginEdit
		/// once.
		/// </summary>
		private bool m_editing = false;
		private readonly Hashtable m_editedItems;
		private string m_description;

		/// <summary>
		/// Gets a <see cref="ScheduleOccurrences"/> object that can be used to determine the occurrences of a <see cref="Schedule"/>.
		/// </summary>
		/// <remarks>
		/// The collection is live in that if it is enumerated twice it can return different results if the conditions have changed.
		/// </remarks>
		public ScheduleOccurrences Occurrences
			=> new ScheduleOccurrences(this, DateTime.MinValue, DateTime.MaxValue);

		/// <summary>
		/// Initializes a <see cref="Schedule"/> from a row returned by sp_help_jobschedule.
		/// </summary>
		/// <param name="server">The server from which the schedule originated or null if the schedule is not from a server.</param>
		/// <param name="job">The job to which the schedule belongs.</param>
		/// <param name="reader">The datareader returned by sp_help_jobschedule.</param>
		/// <returns>The initialized <see cref="Schedule"/>.</returns>
		public static Schedule CreateFromDataReader(Server server, Job job, SqlDataReader reader)
		{
			return new Schedule(server, job, reader);
		}

		/// <summary>
		/// Determines the next time a sequence of schedules should run given a
		/// starting time.
		/// </summary>
		/// <param name="schedules">The list of schedules to calcualate.</param>
		/// <param name="nextRunTime">The starting time on input, the next run time on output.</param>
		public static void FindNextRunTime(IList<Schedule> schedules, ref DateTime nextRunTime)
		{
			// A null list leaves nextRunTime unchanged rather than throwing.
			if (schedules == null)
				return;

			foreach (Schedule subject in schedules)
			{
				// Only the first occurrence between now and the incoming nextRunTime is taken.
				// Each schedule can pull the value earlier, so after the loop it holds the
				// earliest run across all schedules. If no schedule has an occurrence in that
				// range, the caller's value comes back unchanged.
				foreach (DateTime time in subject.Occurrences[DateTime.Now, nextRunTime])
				{
					nextRunTime = time;
					break;
				}
			}
		}

		/// <summary>
		/// Field name <see cref="ScheduleOriginalNameProperty"/>.
		/// </summary>
		public static readonly string ScheduleOriginalNameProperty = "OriginalStepName";

		/// <summary>
		/// Field name <see cref="ScheduleNameProperty"/>.
		/// </summary>
		public static readonly string ScheduleNameProperty = "Name";

		/// <summary>
		/// Field name <see cref="ScheduleEnabledProperty"/>.
		/// </summary>
		public static readonly string ScheduleEnabledProperty = "Enabled";

		/// <summary>
		/// Field name <see cref="ScheduleFreqTypeProperty"/>.
		/// </summary>
		public static readonly string ScheduleFreqTypeProperty = "FreqType";

		/// <summary>
		/// Field name <see cref="ScheduleFreqIntervalProperty"/>.
		/// </summary>
		public static readonly string ScheduleFreqIntervalProperty = "FreqInterval";

		/// <summary>
		/// Field name <see cref="ScheduleFreqSubdayTypeProperty"/>.
		/// </summary>
		public static readonly string ScheduleFreqSubdayTypeProperty = "FreqSubdayType";

		/// <summary>
		/// Field name <see cref="ScheduleFreqSubdayIntervalProperty"/>.
		/// </summary>
		public static readonly string ScheduleFreqSubdayIntervalProperty = "FreqSubdayInterval";

		/// <summary>
		/// Field name <see cref="ScheduleFreqRelativeIntervalProperty"/>.
		/// </summary>
		public static readonly string ScheduleFreqRelativeIntervalProperty = "FreqRelativeInterval";

		/// <summary>
		/// Field name <see cref="ScheduleFreqRecuuranceFactorProperty"/>.
		/// </summary>
		public static readonly string ScheduleFreqRecuuranceFactorProperty = "FreqRecuuranceFactor";

		/// <summary>
		/// Field name <see cref="ScheduleActiveStartDateProperty"/>.
		/// </summary>
		public static readonly string ScheduleActiveStartDateProperty = "ActiveStartDate";

		/// <summary>
		/// Field name <see cref="ScheduleActiveEndDateProperty"/>.
		/// </summary>
		public static readonly string ScheduleActiveEndDateProperty = "ActiveEndDate";

		/// <summary>
		/// Field name <see cref="ScheduleActiveStartTimeProperty"/>.
		/// </summary>
		public static readonly string ScheduleActiveStartTimeProperty = "ActiveStartTime";

		/// <summary>
		/// Field name <see cref="ScheduleActiveEndTimeProperty"/>.
		/// </summary>
		public static readonly string ScheduleActiveEndTimeProperty = "ActiveEndTime";

		/// <summary>
		/// Field name <see cref="ScheduleOwnerLoginNameProperty"/>.
		/// </summary>
		public static readonly string ScheduleOwnerLoginNameProperty = "OwnerLoginName";

		/// <summary>
		/// Occurs when either a property on the schedule changes or the schedule is refreshed.
		/// </summary>
		public event EventHandler ScheduleChanged;

		/// <summary>
		/// Invoked when any editable property changes or the schedule is refreshed from sql.
		/// </summary>
		protected virtual void OnScheduleChanged()
		{
			// invalidate the description
			m_description = null;

			// The event is read twice, so a handler removed by another thread between the check
			// and the call can make this throw.
			if (ScheduleChanged != null)
			{
				ScheduleChanged(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// Internal constructor that takes a sq data reader based on sp_help_schedule data.
		/// </summary>
		/// <param name="server"></param>
		/// <param name="job"></param>
		/// <param name="dataReader"></param>
		private Schedule(Server server, Job job, SqlDataReader dataReader)
		{
			m_server = server;
			m_job = job;
			m_scheduleID = dataReader.GetInt32(ColumnOrdinals.sp_help_jobschedule.schedule_id);
			m_editedItems = new Hashtable();

			// A null schedule name from the server is kept as an empty string so that the getter
			// never returns null for a loaded schedule.
			if (!dataReader.IsDBNull(ColumnOrdinals.sp_help_jobschedule.schedule_name))
			{
				m_scheduleName = dataReader.GetString(ColumnOrdinals.sp_help_jobschedule.schedule_name);
			}
			else
			{
				m_scheduleName = String.Empty;
			}
			// Any value other than 1 is treated as disabled.
			m_enabled = dataReader.GetInt32(ColumnOrdinals.sp_help_jobschedule.enabled) == 1;
			m_freqType = (ScheduleFrequencyType) dataReader.GetInt32(ColumnOrdinals.sp_help_jobschedule.freq_type);
			m_freqInterval = dataReader.GetInt32(ColumnOrdinals.sp_help_jobschedule.freq_interval);
			m_freqSubdayType = (ScheduleSubdayFrequencyType) dataReader.GetInt32(ColumnOrdinals.sp_help_jobschedule.freq_subday_type);
			m_freqSubdayInterval = dataReader.GetInt32(ColumnOrdinals.sp_help_jobschedule.freq_subday_interval);
			m_freqRelativeInterval = (ScheduleFrequencyRelativeInterval) dataReader.GetInt32(ColumnOrdinals.sp_help_jobschedule.freq_relative_interval);
			m_freqRecurranceFactor = dataReader.GetInt32(ColumnOrdinals.sp_help_jobschedule.freq_recurrence_factor);

			int activeStartDate = dataReader.GetInt32(ColumnOrdinals.sp_help_jobschedule.active_start_date);
			int activeStartTime = dataReader.GetInt32(ColumnOrdinals.sp_help_jobschedule.active_start_time);
			m_activeStartDate = SQLMarshaller.MarshallToDateTime(activeStartDate, activeStartTime);

			int activeEndDate = dataReader.GetInt32(ColumnOrdinals.sp_help_jobschedule.active_end_date);
			int activeEndTime = dataReader.GetInt32(ColumnOrdinals.sp_help_jobschedule.active_end_time);
			m_activeEndDate = SQLMarshaller.MarshallToDateTime(activeEndDate, activeEndTime);

			m_dateCreated = dataReader.GetDateTime(ColumnOrdinals.sp_help_jobschedule.date_created);

			int nextRunDate = dataReader.GetInt32(ColumnOrdinals.sp_help_jobschedule.next_run_date);
			int nextRunTime = dataReader.GetInt32(ColumnOrdinals.sp_help_jobschedule.next_run_time);
			m_nextRunDate = SQLMarshaller.MarshallToDateTime(nextRunDate, nextRunTime);

			// A loaded schedule starts with exactly one job, which is the condition the Job getter
			// requires.
			m_jobInformation = new List<Job>();
			m_jobInformation.Add(m_job);
		}

		/// <summary>
		/// Creates a new schedule based on default values.
		/// </summary>
		public Schedule()
		{
			m_editedItems = new Hashtable();
			m_jobInformation = new List<Job>();

			// A new schedule starts in edit mode so its properties can be set right away.
			// BeginEdit must not be called on it again, or it throws.
			BeginEdit();
		}

		private void GetJobs()
		{
		}

		/// <summary>
		/// Gets the job this schedule is registered to run on.
		/// </summary>
		public Job Job
		{
			get
			{
				// The getter throws unless exactly one job is attached. A schedule built with the
				// parameterless constructor starts with an empty list, so reading Job on it fails
				// until a job is set.
				if (m_jobInformation.Count != 1)
					throw new InvalidOperationException();

				return m_jobInformation[0];
			}
			internal set
			{
				// Setting the job replaces the whole list, which restores the single-job
				// condition.
				m_jobInformation.Clear();
				m_jobInformation.Add(value);
			}
		}

		/// <summary>
		/// Gets the ScheduleId for the schedule, this cannot be changed explicitly.
		/// </summary>
		public int ScheduleID
		{
			get
			{
				return m_scheduleID;
			}
		}

		/// <summary>
		/// Gets the date/time the job schedule was created on.
		/// </summary>
		public DateTime DateCreated
		{
			get
			{
				return m_dateCreated;
			}
		}

		/// <summary>
		/// Gets the textual description of the schedule, which reflects all the properties.
		/// </summary>
		public string ScheduleDescription
		{
			get
			{
				// The description is cached until OnScheduleChanged clears it, and each property
				// setter calls that after every edit.
				if (m_description == null)
				{
					m_description = CalculateDescription();
				}

				return m_description;
			}
		}

		/// <summary>
		/// Gets the date/time the scheduled will next run.
		/// </summary>
		public DateTime NextRunDate
		{
			get
			{
				return m_nextRunDate;
			}
		}

		#region ScheduleName - Editable
		/// <summary>
		/// Gets or sets the name of the schedule, this will fail if it a schedule already exists that has the specified name,
		/// the name must not be empty or null and cannot be made up solely of white-space.
		/// </summary>
		public string ScheduleName
		{
			get
			{
				lock (this)
				{
					// Edited values are only visible while an edit is open. After EndEdit or
					// CancelEdit clears the table, the getter falls back to the values read from
					// the server.
					if (m_editing && m_editedItems.ContainsKey(ScheduleNameProperty))
						return m_editedItems[ScheduleNameProperty] as string;
				}

				return m_scheduleName;
			}
			set
			{
				lock (this)
				{
					CheckEditable();

					// The name held before the edit is stored under its own key, because a rename
					// must still identify the schedule by its old name.
					m_editedItems[ScheduleOriginalNameProperty] = m_scheduleName;
					m_editedItems[ScheduleNameProperty] = value;

					OnScheduleChanged();
				}
			}
		}
		#endregion

		#region Enabled - Editable
		/// <summary>
		/// Gets or sets whether the schedule is enabled for the job, can be used to disable a schedule but keep its data.
		/// </summary>
		public bool Enabled
		{
			get
			{
				lock (this)
				{
					if (m_editing && m_editedItems.ContainsKey(ScheduleEnabledProperty))
						return (bool) m_editedItems[ScheduleEnabledProperty];
				}

				return m_enabled;
			}
			set
			{
				lock (this)
				{
					CheckEditable();

					m_editedItems[ScheduleEnabledProperty] = value;

					OnScheduleChanged();
				}
			}
		}
		#endregion

		#region FreqType - Editable
		/// <summary>
		/// Gets orSets the frequency of the job execution, when this is set the other freq* properties are updated
		/// in-line with the property.
		/// </summary>
		public ScheduleFrequencyType FreqType
		{
			get
			{
				lock (this)
				{
					if (m_editing && m_editedItems.ContainsKey(ScheduleFreqTypeProperty))
						return (ScheduleFrequencyType) m_editedItems[ScheduleFreqTypeProperty];
				}

				return m_freqType;
			}
			set
			{
				lock (this)
				{
					CheckEditable();

					m_editedItems[ScheduleFreqTypeProperty] = value;

					OnScheduleChanged();
				}
			}
		}
		#endregion

		#region FreqInterval - Editable
		/// <summary>
		/// Gets or sets an int value whose use depends on the value of FreqType, the job uses the following values from
		/// the property based on FreqType:
		/// 
		/// *None*: not applicable.
		///
		/// *Once*: not applicable.
		///
		/// *Daily*: FreqInterval is the number of days that occur between each execution.
		///
		/// Weekly: FreqInterval is one or more of the following​, combined: 
		///   1: Sunday 
		///   2: Monday 
		///   4: Tuesday 
		///   8: Wednesday 
		///   16: Thursday 
		///   32: Friday 
		///   64: Saturday
		/// 
		/// Monthly: FreqInterval is the day of the month on which job is executed.
		/// 
		/// Monthly relative: FreqInterval is unused.
		/// 
		/// When FreqType equals SQLDMO_FREQUENCY_AGENT_START​: FreqInterval is unused.
		/// 
		/// When FreqType equals SQLDMO_FREQUENCY_AGENT_IDLE​: FreqInterval is unused.
		/// </summary>
		public int FreqInterval
		{
			get
			{
				lock (this)
				{
					if (m_editing && m_editedItems.ContainsKey(ScheduleFreqIntervalProperty))
						return (int) m_editedItems[ScheduleFreqIntervalProperty];
				}

				return m_freqInterval;
			}
			set
			{
				lock (this)
				{
					CheckEditable();

					m_editedItems[ScheduleFreqIntervalProperty] = value;

					OnScheduleChanged();
				}
			}
		}
		#endregion

		#region SubdayType - Editable
		/// <summary>
		/// Gets or sets the units for FreqSubdayInterval, this is a type of enum with the following values:
		/// *Once*: indicates that the job executes at the time specified in active_start_time.
		/// *Seconds*: indicates freq_subday_interval contains the number of seconds to use as the unit of interval.
		/// *Minutes*: indicates freq_subday_interval contains the number of minutes to use as the unit of interval.
		/// *Hours*: indicates freq_subday_interval contains the number of hours to use as the unit of interval.
		/// </summary>
		public ScheduleSubdayFrequencyType FreqSubdayType
		{
			get
			{
				lock (this)
				{
					if (m_editing && m_editedItems.ContainsKey(ScheduleFreqSubdayTypeProperty))
						return (ScheduleSubdayFrequencyType) m_editedItems[ScheduleFreqSubdayTypeProperty];
				}

				return m_freqSubdayType;
			}
			set
			{
				lock (this)
				{
					CheckEditable();

					m_editedItems[ScheduleFreqSubdayTypeProperty] = value;

					OnScheduleChanged();
				}
			}
		}
		#endregion

		#region FreqSubdayInterval - Editable
		/// <summary>
		/// Gets or sets the unit interval for per-day repititions, only used when <see cref="FreqSubdayType" /> is not set to once.
		/// </summary>
		public int FreqSubdayInterval
		{
			get
			{
				lock (this)
				{
					if (m_editing && m_editedItems.ContainsKey(ScheduleFreqSubdayIntervalProperty))
						return (int) m_editedItems[ScheduleFreqSubdayIntervalProperty];
				}

				return m_freqSubdayInterval;
			}
			set
			{
				lock (this)
				{
					CheckEditable();

					m_editedItems[ScheduleFreqSubdayIntervalProperty] = value;

					OnScheduleChanged();
				}
			}
		}
		#endregion

		#region FreqRelativeInterval - Editable
		///<summary>
		/// Represents the week of the month during which the job is to execute, this property is only relevent
		/// when <see cref="FreqType" /> is set to monthly relative, where it can be set to the following values:
		/// *First*: the job’s schedule executes in the first week of the month.
		/// *Second*: the job’s schedule executes in the second week of the month.
		///	*Third*: the job’s schedule executes in the third week of the month.
		///	*Fourth*: the job’s schedule executes in the fourth week of the month.
		///	*Last*: the job’s schedule executes on the last occurrence of the specified day of the week in that month.
		///</summary>
		public ScheduleFrequencyRelativeInterval FreqRelativeInterval
		{
			get
			{
				lock (this)
				{
					if (m_editing && m_editedItems.ContainsKey(ScheduleFreqRelativeIntervalProperty))
						return (ScheduleFrequencyRelativeInterval) m_editedItems[ScheduleFreqRelativeIntervalProperty];
				}

				return m_freqRelativeInterval;
			}
			set
			{
				lock (this)
				{
					CheckEditable();

					m_editedItems[ScheduleFreqRelativeIntervalProperty] = value;

					OnScheduleChanged();
				}
			}
		}
		#endregion

		#region FreqRecurranceFactor - Editable
		/// <summary>
		/// The recurrence factor used with FreqType, this affects the jobs, depending on which FreqType is used:
		/// 
		/// *Daily*: freq_recurrence_factor REAL = NULL ​-- SET EXACT INTERVAL BETWEEN SCHEDULED JOB RUNS.
		/// 
		/// *Weekly*: freq_recurrence_factor REAL = NULL ​-- CONDUCT JOB ON A PRESCRIBED NUMBER OF DAYS, MULTIPLE MAY BE SELECTED ­
		///      -WEEK COUNT MUST BE 1 OR GREATER AND  ​FIELDS AFFECTED ARE: MON, THURS, WED ETC…
		///      
		/// *Monthly*: freq_recurrence_factor REAL = NULL ​-- APPLIES ONLY TO JOBS OCCURING PER N MONTH(S) (IE ONCE PER 3 MONTHS) ​APPLICABLE TO
		///       EITHER DOM or DOW (NOT BOTH)
		///       
		/// Monthly relative (monthly freqIntervalType=4): freq_recurrence_factor REAL = NULL,​ RELATIVE MONTHLY ONLY – BASED ON COUNT BY WEEK​ ( FreqInterval may
		///      NOT be 0)
		/// </summary>
		public int FreqRecurranceFactor
		{
			get
			{
				lock (this)
				{
					if (m_editing && m_editedItems.ContainsKey(ScheduleFreqRecuuranceFactorProperty))
						return (int) m_editedItems[ScheduleFreqRecuuranceFactorProperty];
				}

				return m_freqRecurranceFactor;
			}
			set
			{
				lock (this)
				{
					CheckEditable();

					m_editedItems[ScheduleFreqRecuuranceFactorProperty] = value;

					OnScheduleChanged();
				}
			}
		}
		#endregion

		#region ActiveStartDate - Editable
		/// <summary>
		/// The date/time at which the thread will begin to repeatedly execute on the schedule specified. (Aliased as <see cref="ScheduleStartDate"/> and <see cref="ScheduleSubDayStartTime"/>).
		/// </summary>
		public DateTime ActiveStartDate
		{
			get
			{
				lock (this)
				{
					// The date and time are always stored as a pair by the setter. Both keys must
					// be present here, or the second cast fails on a null entry.
					if (m_editing && m_editedItems.ContainsKey(ScheduleActiveStartDateProperty))
					{
						int dateActiveStart = (int) m_editedItems[ScheduleActiveStartDateProperty];
						int timeActiveStart = (int) m_editedItems[ScheduleActiveStartTimeProperty];
						return SQLMarshaller.MarshallToDateTime(dateActiveStart, timeActiveStart);
					}
				}

				return m_activeStartDate;
			}
			set
			{
				lock (this)
				{
					CheckEditable();

					int dateActiveStart, timeActiveStart;
					// The DateTime is split into the server's integer date and time pair, the same
					// form the constructor reads back through MarshallToDateTime.
					SQLMarshaller.MarshallToIntPair(value, out dateActiveStart, out timeActiveStart);

					m_editedItems[ScheduleActiveStartDateProperty] = dateActiveStart;
					m_editedItems[ScheduleActiveStartTimeProperty] = timeActiveStart;

					OnScheduleChanged();
				}
			}
		}

		/// <summary>
		/// The date/time at which the schedule will begin to take effect, alias of <see cref="ActiveStartDate"/>
		/// </summary>
		public DateTime ScheduleStartDate
		{
			get
			{
				return ActiveStartDate.Date;
			}
		}

		/// <summary>
		/// The time after <see cref="ScheduleStartDate"/> that the schedule will begin repeatedly execute  on that schedule (if applicable).
		/// </summary>
		public TimeSpan ScheduleSubDayStartTime
		{
			get
			{
				return ActiveStartDate.TimeOfDay;
			}
		}
		#endregion

		#region ActiveEndDate - Editable
		/// <summary>
		/// The date/time at which the schedule will stop to take effect, alias of <see cref="ActiveEndDate"/>
		/// </summary>
		public DateTime ScheduleEndDate
		{
			get
			{
				// handle edge cases to prevent roll over
				if (ActiveEndDate.Date == DateTime.MaxValue.Date)
					return ActiveEndDate;

				// This widens the end to the last tick of its day. For example, an end of 5 March
				// 10:00 becomes 5 March 23:59:59.9999999, so runs on the end day itself are
				// included.
				return ActiveEndDate.Date.AddDays(1).AddTicks(-1);
			}
		}

		/// <summary>
		/// The time after <see cref="ScheduleEndDate"/> that the schedules repeated execution will cease.
		/// </summary>
		public TimeSpan ScheduleSubDayEndTime
		{
			get
			{
				return ActiveEndDate.TimeOfDay;
			}
		}

		/// <summary>
		/// Usage depends on values specified for other properties in jobschedule. The date on which the job stops executing.
		/// The date format is YYYYMMDD. The default value is 99991231. (Aliased as <see cref="ScheduleEndDate"/> and <see cref="ScheduleSubDayEndTime"/>).
		/// </summary>
		public DateTime ActiveEndDate
		{
			get
			{
				lock (this)
				{
					if (m_editing && m_editedItems.ContainsKey(ScheduleActiveEndDateProperty))
					{
						int dateActiveEnd = (int) m_editedItems[ScheduleActiveEndDateProperty];
						int timeActiveEnd = (int) m_editedItems[ScheduleActiveEndTimeProperty];
						return SQLMarshaller.MarshallToDateTime(dateActiveEnd, timeActiveEnd);
					}
				}

				return m_activeEndDate;
			}
			set
			{
				lock (this)
				{
					CheckEditable();

					int dateActiveEnd, timeActiveEnd;
					SQLMarshaller.MarshallToIntPair(value, out dateActiveEnd, out timeActiveEnd);

					m_editedItems[ScheduleActiveEndDateProperty] = dateActiveEnd;
					m_editedItems[ScheduleActiveEndTimeProperty] = timeActiveEnd;

					OnScheduleChanged();
				}
			}
		}
		#endregion
		
		public event EventHandler JobInformationChanged;

		/// <summary>
		/// Returns the IJobInformation that this provider provides.
		/// </summary>
		/// <returns>The jobs to which this schedule belongs.</returns>
		public IList<Job> GetJobInformation()
		{
			return m_jobInformation;
		}

		/// <summary>
		/// Starts an optimistic edit transaction on the schedule data, changes to the schedule
		/// aren't reflected in the sql server instance until <see cref="EndEdit"/> is called.
		/// </summary>
		public void BeginEdit()
		{
			lock (this)
			{
				if (m_editing)
					throw new SQLBackupInvalidStateException(ErrorText.AlreadyEditingObject);

				m_editing = true;
			}
		}

		/// <summary>
		/// Pushes changes to the object to the sql server instance.
		/// </summary>
		public void EndEdit()
		{
			// The finally block clears the edit state even when the update or refresh throws. A
			// failed EndEdit therefore discards the pending changes, and BeginEdit must be called
			// again.
			try
			{
				lock (this)
				{
					if (!m_editing)
						throw new SQLBackupInvalidStateException(ErrorText.PleaseCallBeginEdit);

					// A schedule built with the public constructor has no server, so it cannot be
					// pushed. Its edit stays open and its values stay pending.
					if (IsNew)
						throw new SQLBackupInvalidStateException(ErrorText.EndEditOnNewSchedule);

					// The pending items are sent first, then the job rereads its schedules. This
					// object's own fields are read-only and keep their old values.
					ServerUtilities.UpdateJobSchedule(m_server, m_job, this, m_editedItems);

					m_job.RefreshScheduleInformation();
				}
			}
			finally
			{
				if (!IsNew)
				{
					m_editedItems.Clear();
					m_editing = false;
				}
			}
		}

		/// <summary>
		/// Gets whether the schedule does not yet exist as a row on the sql server.
		/// </summary>
		public bool IsNew
		{
			get
			{
				// Only the data-reader constructor sets a server, so a schedule counts as new
				// exactly when it was built with the parameterless constructor.
				return m_server == null;
			}
		}

		/// <summary>
		/// Reverts changes to the schedule since <see cref="BeginEdit"/> was last invoked.
		/// </summary>
		public void CancelEdit()
		{
			lock (this)
			{
				if (!m_editing)
					throw new SQLBackupInvalidStateException(ErrorText.PleaseCallBeginEdit);

				// A new schedule can never leave edit mode through CancelEdit, because it has no
				// stored values to revert to.
				if (IsNew)
					throw new SQLBackupInvalidStateException(ErrorText.EndEditOnNewSchedule);

				m_editedItems.Clear();
				m_editing = false;

				OnScheduleChanged();
			}
		}

		/// <summary>
		/// Gets whether an edit operation is in progress.
		/// </summary>
		public bool IsEditing
		{
			get
			{
				return this.m_editing;
			}
		}

		private string CalculateDescription()
		{
			switch (FreqType)
			{
				case ScheduleFrequencyType.Daily:
				case ScheduleFrequencyType.Weekly:
				case ScheduleFrequencyType.Monthly:
				case ScheduleFrequencyType.MonthlyRelative:
					return CalculateRecuringScheduleDescription();
				case ScheduleFrequencyType.Once:
					return CaclulateOneOffScheduleDescription();
				case ScheduleFrequencyType.OnStartup:
					return Properties.Resources.ScheduleDescription_OnStartup;
				case ScheduleFrequencyType.OnIdle:
					return Properties.Resources.ScheduleDescription_OnIdle;
			}

			return string.Empty;
		}

		private string CaclulateOneOffScheduleDescription()
		{
			return string.Format("Occurs on {0} at {1}.", this.ActiveStartDate.ToLongDateString(), this.ActiveStartDate.ToLongTimeString());
		}

		private string CalculateRecuringScheduleDescription()
		{
			return string.Format("{0}. {1}." , GetScheduleRecurrenceAndTimes(), ScheduleDates());
		}

		private string ScheduleDates()
		{
			// the year 9999 marks a schedule with no end date
			if (this.ActiveEndDate.Year == 9999)
				return string.Format("Starting on {0}", this.ActiveStartDate.ToShortDateString());

			return string.Format("Between {0} and {1}", this.ActiveStartDate.ToShortDateString(), this.ActiveEndDate.ToShortDateString());
		}

		private string GetScheduleRecurrenceAndTimes()
		{
			string description = string.Empty;

			switch (FreqType)
			{
				case ScheduleFrequencyType.Daily:

					if (FreqInterval == 1)
					{
						if (FreqSubdayType == ScheduleSubdayFrequencyType.AtTime)
						{
							description = string.Format("Occurs every day at {0}", FormatStartTime());
						}
						else
						{
							description = string.Format("Occurs every day every {0} {1} between {2} and {3}",
								FormatSubDayInterval(), FormatSubDayUnit(), FormatStartTime(), FormatEndTime());
						}
					}
					else
					{
						if (FreqSubdayType == ScheduleSubdayFrequencyType.AtTime)
						{
							description = string.Format(@"Occurs every {0} day(s) at {1}",
								FreqInterval, FormatStartTime());
						}
						else
						{
							description = string.Format(@"Occurs every {0} day(s) every {1} {2} between {3} and {4}",
								FreqInterval, FormatSubDayInterval(), FormatSubDayUnit(), FormatStartTime(), FormatEndTime());
						}
					}

					break;
				case ScheduleFrequencyType.Weekly:

					// For weekly schedules FreqRecurranceFactor is the number of weeks between
					// runs. FreqInterval 0 means no day bits are set, so the days are left out of
					// the text.
					if (FreqRecurranceFactor == 1)
					{
						if (FreqInterval == 0)
						{
							if (FreqSubdayType == ScheduleSubdayFrequencyType.AtTime)
							{
								description = string.Format(@"Occurs every week at {0}",
									FormatStartTime());
							}
							else
							{
								description = string.Format(@"Occurs every week every {0} {1} between {2} and {3}",
									FormatSubDayInterval(), FormatSubDayUnit(), FormatStartTime(), FormatEndTime());
							}
						}
						else
						{
							if (FreqSubdayType == ScheduleSubdayFrequencyType.AtTime)
							{
								description = string.Format(@"Occurs every {0} at {1}",
									FormatDayOfWeekList(), FormatStartTime());
							}
							else
							{
								description = string.Format(@"Occurs every {0} every {1} {2} between {3} and {4}",
									FormatDayOfWeekList(), FormatSubDayInterval(), FormatSubDayUnit(),
									FormatStartTime(), FormatEndTime());
							}
						}
					}
					else
					{
						if (FreqInterval == 0)
						{
							if (FreqSubdayType == ScheduleSubdayFrequencyType.AtTime)
							{
								description = string.Format(@"Occurs every {0} week(s) at {1}",
									FreqRecurranceFactor, FormatStartTime());
							}
							else
							{
								description = string.Format(@"Occurs every {0} week(s) every {1} {2} between {3} and {4}",
									FreqRecurranceFactor, FormatSubDayInterval(), FormatSubDayUnit(), FormatStartTime(), FormatEndTime());
							}
						}
						else
						{
							if (FreqSubdayType == ScheduleSubdayFrequencyType.AtTime)
							{
								description = string.Format(@"Occurs every {0} week(s) on {1} at {2}",
									FreqRecurranceFactor, FormatDayOfWeekList(), FormatStartTime());
							}
							else
							{
								description = string.Format(@"Occurs every {0} week(s) on {1} every {2} {3} between {4} and {5}",
									FreqRecurranceFactor, FormatDayOfWeekList(), FormatSubDayInterval(), FormatSubDayUnit(),
									FormatStartTime(), FormatEndTime());
							}
						}
					}

					break;
				case ScheduleFrequencyType.Monthly:

					if (FreqRecurranceFactor == 1)
					{
						if (FreqSubdayType == ScheduleSubdayFrequencyType.AtTime)
						{
							description = string.Format(@"Occurs every month on day {0} at {1}",
								FormatDayOfMonth(), FormatStartTime());
						}
						else
						{
							description = string.Format(@"Occurs every month on day {0} every {1} {2} between {3} and {4}",
								FormatDayOfMonth(), FormatSubDayInterval(), FormatSubDayUnit(),
								FormatStartTime(), FormatEndTime());
						}
					}
					else
					{
						if (FreqSubdayType == ScheduleSubdayFrequencyType.AtTime)
						{
							description = string.Format(@"Occurs every {0} month(s) on day {1} of that month at {2}",
								FreqRecurranceFactor, FormatDayOfMonth(), FormatStartTime());
						}
						else
						{
							description = string.Format(@"Occurs every {0} month(s) on day {1} of that month every {2} {3} between {4} and {5}",
								FreqRecurranceFactor, FormatDayOfMonth(), FormatSubDayInterval(), FormatSubDayUnit(),
								FormatStartTime(), FormatEndTime());
						}
					}

					break;
				case ScheduleFrequencyType.MonthlyRelative:

					if (FreqSubdayType == ScheduleSubdayFrequencyType.AtTime)
					{
						description = string.Format(@"Occurs every {0} {1} of every {2} month(s) at {3}",                            
							FormatWeekOfMonth(), FormatDayOfWeek(), FreqRecurranceFactor, FormatStartTime());
					}
					else
					{
						description = string.Format(@"Occurs every {0} {1} of every {2} month(s) every {3} {4} between {5} and {6}",
							FormatWeekOfMonth(), FormatDayOfWeek(), FreqRecurranceFactor, FormatSubDayInterval(), 
							FormatSubDayUnit(), FormatStartTime(), FormatEndTime());
					}

					break;

				// OnStartup, OnIdle and Once never reach this method through CalculateDescription.
				// Any other frequency type throws here.
				default:
					throw new InvalidOperationException();
			}

			return description;
		}

		private string FormatDayOfWeekList()
		{
			if (FreqInterval == 0)
				return string.Empty;

			// 62 is the Monday to Friday bits (2+4+8+16+32), which the weekly mask uses to mean
			// every weekday, so it is shown as the single word "weekday" rather than a list of
			// five days.
			if (FreqInterval == 62)
				return "weekday";

			StringBuilder description = new StringBuilder();

			string [] daysOfWeek = { "Monday","Tuesday", "Wednesday", "Thursday", "Friday", "Saturday", "Sunday" };

			// The mask starts at 2 (Monday) so the list reads Monday first. After Saturday (64)
			// the shift reaches 128, which wraps to 1 for Sunday, the last name in the array.
			// Example: FreqInterval 65 (1+64) yields "Saturday,Sunday".
			int dayOfWeekMask = 2;
			foreach (string dayOfWeek in daysOfWeek)
			{
				if ((FreqInterval & dayOfWeekMask) > 0)
				{
					description.Append(dayOfWeek);

					// The length is always above zero right after an append, so every name gets a
					// trailing comma. The final comma is trimmed after the loop.
					if (description.Length > 0)
						description.Append(",");
				}

				dayOfWeekMask <<=1;
				if (dayOfWeekMask >= (1 << 7))
					dayOfWeekMask = 1;
			}

			if (description.Length > 0)
			{
				if (description[description.Length - 1] == ',')
					description.Remove(description.Length - 1, 1);
			}

			return description.ToString();
		}

		private string FormatDayOfWeek()
		{
			DayOfWeek dayOfWeek = DayOfWeek.Sunday;

			// For monthly relative schedules FreqInterval holds a day index from 1 (Sunday) to 7
			// (Saturday), or 8 to 10 for day, week day and week end. It is not the bit mask used
			// by weekly schedules. Any other value falls back to Sunday.
			switch (FreqInterval)
			{
				case 1:
					dayOfWeek = DayOfWeek.Sunday;
					break;
				case 2:
					dayOfWeek = DayOfWeek.Monday;
					break;
				case 3:
					dayOfWeek = DayOfWeek.Tuesday;
					break;
				case 4:
					dayOfWeek = DayOfWeek.Wednesday;
					break;
				case 5:
					dayOfWeek = DayOfWeek.Thursday;
					break;
				case 6:
					dayOfWeek = DayOfWeek.Friday;
					break;
				case 7:
					dayOfWeek = DayOfWeek.Saturday;
					break;
				case 8:
					return "day";
				case 9:
					return "week day";
				case 10:
					return "week end";
			}

			// The day names come from the current culture, while the rest of the sentence is fixed
			// English text.
			return CultureInfo.CurrentCulture.DateTimeFormat.DayNames[(int) dayOfWeek];
		}

		private string FormatWeekOfMonth()
		{
			switch (FreqRelativeInterval)
			{
				case ScheduleFrequencyRelativeInterval.First:
					return "first";
				case ScheduleFrequencyRelativeInterval.Second:
					return "second";
				case ScheduleFrequencyRelativeInterval.Third:
					return "third";
				case ScheduleFrequencyRelativeInterval.Fourth:
					return "forth";
				case ScheduleFrequencyRelativeInterval.Last:
					return "last";
			}

			// A relative interval outside the five known values yields an empty word in the
			// sentence.
			return string.Empty;
		}

		private string FormatEndTime()
		{
			return ActiveEndDate.ToLongTimeString();
		}

		private string FormatDayOfMonth()
		{
			return FreqInterval.ToString();
		}

		private string FormatSubDayUnit()
		{
			if (FreqSubdayType == ScheduleSubdayFrequencyType.Hours)
				return "hour(s)";
			if (FreqSubdayType == ScheduleSubdayFrequencyType.Minutes)
				return "minute(s)";
			if (FreqSubdayType == ScheduleSubdayFrequencyType.Seconds)
				return "second(s)";

			return string.Empty;
		}

		private string FormatSubDayInterval()
		{
			return FreqSubdayInterval.ToString();
		}

		private string FormatStartTime()
		{
			return ActiveStartDate.ToLongTimeString();
		}

		private void CheckEditable()
		{
			lock (this)
			{
				// Every setter goes through this check, so any property write outside BeginEdit
				// and EndEdit throws.
				if (!m_editing)
					throw new SQLBackupInvalidStateException(ErrorText.PleaseCallBeginEdit);
			}
		}

		/// <summary>
		/// An enumerable collection of the occurrences of a schedule.
		/// </summary>
		public class ScheduleOccurrences : IEnumerable<DateTime>
		{
			private readonly Schedule m_Schedule;
			private readonly DateTime m_End = DateTime.MaxValue;
			private readonly DateTime m_Start = DateTime.MinValue;

			/// <summary>
			/// Creates a new cocurrences collection from a
			/// schedule object.
			/// </summary>
			/// <param name="schedule">The schedule from which to derive the occurrences.</param>
			public ScheduleOccurrences(Schedule schedule)
			{
				this.m_Schedule = schedule;
			}

			/// <summary>
			/// Creates a new cocurrences collection from a
			/// schedule object.
			/// </summary>
			/// <param name="schedule">The schedule from which to derive the occurrences.</param>
			/// <param name="start">The start date/time at which to return occurrences</param>
			/// <param name="end">The end date/time at which to return occurrences</param>
			public ScheduleOccurrences(Schedule schedule, DateTime start, DateTime end)
			{
				this.m_Schedule = schedule;
				m_Start = start;
				m_End = end;
			}

			/// <summary>
			/// Returns an enumerable collection of date/times that the schedule should occur within the range specified.
			/// </summary>
			/// <param name="start">The start date/time.</param>
			/// <param name="end">The end date/time.</param>
			/// <returns>An enumerable object</returns>
			public IEnumerable<DateTime> this [DateTime start, DateTime end]
			{
				get
				{
					// This returns a new collection over the same schedule, so the bounds of this
					// instance do not limit the new range.
					return new ScheduleOccurrences(this.m_Schedule, start, end);
				}
			}

			public IEnumerator<DateTime> GetEnumerator()
			{
				// A fresh enumerator is created on each call, so it reads the schedule's current
				// values. This is why two enumerations can give different results.
				return new ScheduleEnumerator(this.m_Schedule, m_Start, m_End);
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return new ScheduleEnumerator(this.m_Schedule, m_Start, m_End);
			}
		}
	}
}
