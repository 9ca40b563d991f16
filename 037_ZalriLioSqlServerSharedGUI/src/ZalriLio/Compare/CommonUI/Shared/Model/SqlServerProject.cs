using System;
using System.Linq;
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.Compare.CommonUI.Shared.Model
{
    /// <summary>
    /// The screens' view of one engine project (Project): its file, unsaved state and
    /// direction are the engine project's own.
    /// </summary>
    public class SqlServerProject : IProject
    {
        private readonly Project m_Project;

        /// <summary>A copy of the project as it was last compared; null until then.</summary>
        private Project m_Compared;

        public SqlServerProject(Project project)
        {
            m_Project = project;
        }

        public Project Project => m_Project;

        public string FileName
        {
            get => m_Project.FileName;
            set => m_Project.FileName = value;
        }

        public bool IsDirty => m_Project.Dirty;

        /// <summary>Set for a project handed over by the management studio add-in, which is a temporary file.</summary>
        public bool IsSsmsTempProject { get; set; }

        public SynchronizationDirection SynchronizationDirection
        {
            get => m_Project.Direction;
            set => m_Project.Direction = value;
        }

        public ZalriLio.Shared.SQL.IDataSource LeftDataSource => m_Project.DataSource1;

        public ZalriLio.Shared.SQL.IDataSource RightDataSource => m_Project.DataSource2;

        public bool HasLiveDataSource => LeftDataSource is LiveDatabaseSource || RightDataSource is LiveDatabaseSource;

        /// <summary>
        /// Other data sources or options than at the last comparison need a new one; other
        /// owner-mapping changes only need the mappings applied again.
        /// </summary>
        public NeedsRecomparison NeedsRecomparison
        {
            get
            {
                if (m_Compared == null || IsDifferent(m_Compared.DataSource1, m_Project.DataSource1) || IsDifferent(m_Compared.DataSource2, m_Project.DataSource2)
                    || !m_Compared.ComparisonOptions.Equals(m_Project.ComparisonOptions))
                    return NeedsRecomparison.RecomparisonNeeded;
                return m_Compared.SelectTableActions.SequenceEqual(m_Project.SelectTableActions)
                    ? NeedsRecomparison.NoRecomparisonNeeded
                    : NeedsRecomparison.UiMappingsChanged;
            }
        }

        private static bool IsDifferent(ZalriLio.Shared.SQL.IDataSource compared, ZalriLio.Shared.SQL.IDataSource now)
        {
            return compared == null ? now != null : compared.IsDifferentSource(now);
        }

        public bool IsNewProject() => string.IsNullOrEmpty(m_Project.FileName);

        public void SetNotDirty() => m_Project.SetClean();

        public void SetCompared()
        {
            m_Project.LastCompared = DateTime.Now;
            m_Compared = m_Project.Clone();
        }

        public IProject Clone() => new SqlServerProject(m_Project.Clone()) { IsSsmsTempProject = IsSsmsTempProject, m_Compared = m_Compared };
    }
}
