using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using ZalriLio.SQLBackup.Engine.Jobs;
using ZalriLio.SQLBackup.Engine.Jobs.JobData;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// A SQL Server Agent job on a server: its sp_help_job row, its steps and its schedules. A job
    /// made with the public constructor is new: it has no server until Server.AddJob sends it.
    /// </summary>
    public class Job
    {
        /// <summary>
        /// Keys of the edited-items table that ServerUtilities.UpdateJob sends to sp_update_job.
        /// </summary>
        public static readonly string JobNameProperty = "Name";
        public static readonly string JobDescriptionProperty = "Description";
        public static readonly string JobEnabledProperty = "Enabled";
        public static readonly string JobCategoryProperty = "Category";
        public static readonly string JobOwnerProperty = "Owner";

        private Server m_server;
        private Guid m_jobId = Guid.Empty;
        private string m_name = string.Empty;
        private string m_description = string.Empty;
        private string m_category = string.Empty;
        private string m_owner = string.Empty;
        private bool m_enabled = true;
        private int m_version;
        private List<JobStep> m_steps = new List<JobStep>();
        private List<Schedule> m_schedules = new List<Schedule>();
        private IJobData m_jobData;

        /// <summary>
        /// Creates a new job, not yet on any server.
        /// </summary>
        public Job()
        {
        }

        public Server Server
        {
            get { return m_server; }
            internal set { m_server = value; }
        }

        public Guid JobId
        {
            get { return m_jobId; }
            internal set { m_jobId = value; }
        }

        public string Name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public string Description
        {
            get { return m_description; }
            set { m_description = value; }
        }

        public string Category
        {
            get { return m_category; }
            set { m_category = value; }
        }

        public string Owner
        {
            get { return m_owner; }
            set { m_owner = value; }
        }

        public bool Enabled
        {
            get { return m_enabled; }
            set { m_enabled = value; }
        }

        /// <summary>
        /// The server's version_number of the job: it goes up each time the job is changed.
        /// </summary>
        public int Version
        {
            get { return m_version; }
        }

        public IList<JobStep> Steps
        {
            get { return m_steps; }
        }

        public IList<Schedule> Schedules
        {
            get { return m_schedules; }
        }

        /// <summary>
        /// What the job's steps do (backup, restore or neither), worked out from the steps when first
        /// asked and again after the steps are reloaded.
        /// </summary>
        public IJobData JobData
        {
            get
            {
                if (m_jobData == null)
                {
                    m_jobData = JobDataFactory.CreateJobData(this);
                }
                return m_jobData;
            }
        }

        /// <summary>
        /// Reads the job's row, steps and schedules again from its server. True when the server's
        /// version of the job differs from the one held before.
        /// </summary>
        public bool ReloadJobInfoFromServer()
        {
            int previousVersion = m_version;
            using (SqlConnection connection = m_server.GetConnection())
            using (SqlCommand command = new SqlCommand())
            {
                command.Connection = connection;
                command.CommandType = CommandType.StoredProcedure;
                command.CommandText = "msdb..sp_help_job";
                command.CommandTimeout = m_server.CommandTimeout;
                command.Parameters.Add(new SqlParameter("@job_id", SqlDbType.UniqueIdentifier) { Value = m_jobId });
                command.Parameters.Add(new SqlParameter("@job_aspect", "JOB"));

                using (SqlDataReader reader = command.ExecuteReader())
                {
                    if (reader.Read())
                    {
                        Load(reader);
                    }
                }
            }
            RefreshScheduleInformation();
            RefreshSteps();
            return previousVersion != m_version;
        }

        public void RefreshScheduleInformation()
        {
            m_schedules = ServerUtilities.GetJobSchedules(m_server, this);
        }

        /// <summary>
        /// Called after a step was changed on the server: the steps are read again, so the step
        /// objects and what the job does follow the stored script.
        /// </summary>
        public void RefreshJobStepInformation(JobStep step)
        {
            RefreshSteps();
        }

        private void RefreshSteps()
        {
            m_steps = ServerUtilities.GetJobSteps(m_server, this);
            m_jobData = null;
        }

        /// <summary>
        /// Takes the job's fields from an sp_help_job row.
        /// </summary>
        internal void Load(IDataRecord reader)
        {
            m_jobId = reader.GetGuid(ColumnOrdinals.sp_help_job.job_id);
            m_name = reader.IsDBNull(ColumnOrdinals.sp_help_job.name) ? string.Empty : reader.GetString(ColumnOrdinals.sp_help_job.name);
            m_enabled = Convert.ToInt32(reader.GetValue(ColumnOrdinals.sp_help_job.enabled)) == 1;
            m_description = reader.IsDBNull(ColumnOrdinals.sp_help_job.description) ? string.Empty : reader.GetString(ColumnOrdinals.sp_help_job.description);
            m_category = reader.IsDBNull(ColumnOrdinals.sp_help_job.category) ? string.Empty : reader.GetString(ColumnOrdinals.sp_help_job.category);
            m_owner = reader.IsDBNull(ColumnOrdinals.sp_help_job.owner) ? string.Empty : reader.GetString(ColumnOrdinals.sp_help_job.owner);
            m_version = reader.GetInt32(ColumnOrdinals.sp_help_job.version_number);
        }

        public override string ToString()
        {
            return m_name;
        }
    }
}
