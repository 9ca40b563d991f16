using System;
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

        public bool IsNewProject() => string.IsNullOrEmpty(m_Project.FileName);

        public void SetNotDirty() => m_Project.SetClean();

        public void SetCompared() => m_Project.LastCompared = DateTime.Now;

        public IProject Clone() => new SqlServerProject(m_Project.Clone()) { IsSsmsTempProject = IsSsmsTempProject };
    }
}
