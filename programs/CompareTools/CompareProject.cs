using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Shared.SQL;
using ZalriLio.SQLToolsUI.ApplicationHandling;
using ZalriLio.SQLToolsUI.ProjectConfiguration;
using ZalriLio.SQLToolsUI.ProjectConfiguration.Options;
using ZalriLio.SQLToolsUI.Projects;
using EngineProject = ZalriLio.DalbeBex.Engine.Project;

namespace CompareTools
{
    /// <summary>
    /// 087's project over the engine's project (073): its data sources, direction and recorded table
    /// selections are the engine project's, saved in its file.
    /// </summary>
    internal sealed class CompareProject : IProject
    {
        private bool m_SourcesValid;

        public CompareProject(EngineProject project)
        {
            Inner = project;
            m_SourcesValid = IsValid;
        }

        public EngineProject Inner { get; }

        public override DataSourcePainter PainterForDataSource1 => new SourcePainter(DataSource1);
        public override DataSourcePainter PainterForDataSource2 => new SourcePainter(DataSource2);
        public override IDataSourceSorter SorterForDataSource1 => new SourcePainter(DataSource1);
        public override IDataSourceSorter SorterForDataSource2 => new SourcePainter(DataSource2);

        public override UISyncDirection Direction =>
            Inner.Direction == SynchronizationDirection.LeftToRight ? UISyncDirection.From1To2 : UISyncDirection.From2To1;

        public override IDataSource DataSource1
        {
            get { return Inner.DataSource1; }
            set { Inner.DataSource1 = value; FireProjectDirtyStateChanged(this); }
        }

        public override IDataSource DataSource2
        {
            get { return Inner.DataSource2; }
            set { Inner.DataSource2 = value; FireProjectDirtyStateChanged(this); }
        }

        public override DateTime LastModified { get; set; }

        public override DateTime LastCompared
        {
            get { return Inner.LastCompared; }
            set { Inner.LastCompared = value; }
        }

        public override string FileName
        {
            get { return Inner.FileName; }
            set { Inner.FileName = value; }
        }

        public override int GroupingStyle { get; set; }

        /// <summary>
        /// Looks at the data sources again: true when their validity changed since last looked at.
        /// </summary>
        public override bool RefreshFromSource()
        {
            bool valid = IsValid;
            bool changed = valid != m_SourcesValid;
            m_SourcesValid = valid;
            return changed;
        }

        public override bool IsValid =>
            DataSource1 != null && DataSource2 != null && DataSource1.IsValid && DataSource2.IsValid;

        public override void ChangeSynchronizationDirection()
        {
            Inner.Direction = Inner.Direction == SynchronizationDirection.LeftToRight
                ? SynchronizationDirection.RightToLeft : SynchronizationDirection.LeftToRight;
            FireProjectDirtyStateChanged(this);
        }

        /// <summary>
        /// Setting it false marks the project saved; true marks it changed.
        /// </summary>
        public override bool Dirty
        {
            get { return Inner.Dirty; }
            set
            {
                if (value) {
                    Inner.Direction = Inner.Direction;
                } else {
                    Inner.SetClean();
                }
                FireProjectDirtyStateChanged(this);
            }
        }

        public override void SaveToDisk(string fileName)
        {
            Inner.SaveToDisk(fileName);
            LastModified = File.GetLastWriteTime(fileName);
            FireProjectDirtyStateChanged(this);
        }

        public override void ClearUserActions()
        {
            Inner.SelectTableActions.Clear();
        }

        public override void AddUserAction(SelectTableEvent e)
        {
            Inner.SelectTableActions.Add(e);
        }

        /// <summary>
        /// The engine project keeps the table selections; the options stay with the controller.
        /// </summary>
        public override void SaveStatesIntoProject(IList<IOption> options, long allOptions, List<SelectTableEvent> userActions)
        {
            Inner.SelectTableActions.Clear();
            Inner.SelectTableActions.AddRange(userActions);
        }

        public override bool NeedPasswordDataSource1 => NeedsPassword(DataSource1);
        public override bool NeedPasswordDataSource2 => NeedsPassword(DataSource2);

        /// <summary>
        /// A live database reached with a SQL Server login whose password was not saved.
        /// </summary>
        private static bool NeedsPassword(IDataSource ds)
        {
            var live = ds as LiveDatabaseSource;
            return live != null && !live.IntegratedSecurity && string.IsNullOrEmpty(live.Password);
        }

        /// <summary>
        /// The files behind the data sources (scripts folder, snapshot, backup) are there.
        /// </summary>
        public override bool ValidateBackingFiles() => IsValid;

        public override bool SyncToFolder =>
            (Direction == UISyncDirection.From1To2 ? DataSource2 : DataSource1) is FolderDataSource;

        /// <summary>
        /// Same sources on both sides and the same direction.
        /// </summary>
        public override bool MappingEquals(IProject p)
        {
            return p != null && p.Direction == Direction
                && !IsDifferent(DataSource1, p.DataSource1) && !IsDifferent(DataSource2, p.DataSource2);
        }

        private static bool IsDifferent(IDataSource a, IDataSource b)
        {
            return a == null ? b != null : b == null || a.IsDifferentSource(b);
        }

        public override bool CaseSensitive => Inner.ComparisonOptions.AreAllEnabled(ZalriLio.DalbeBex.Engine.Options.CaseSensitiveObjectDefinition);

        public override UIProjectChangesEffect ChangesEffect => Dirty ? UIProjectChangesEffect.NeedReCompare : UIProjectChangesEffect.None;
    }

    /// <summary>
    /// How a data source of 073 is shown: its server and database, or its file or folder.
    /// </summary>
    internal sealed class SourcePainter : DataSourcePainter, IDataSourceSorter
    {
        private readonly IDataSource m_Source;

        public SourcePainter(IDataSource source)
        {
            m_Source = source;
        }

        public override Image Image(DataSourceImageStyle style)
        {
            int size = (style & DataSourceImageStyle.ImageSizeFlags) == DataSourceImageStyle.Size16 ? 16
                : (style & DataSourceImageStyle.ImageSizeFlags) == DataSourceImageStyle.Size24 ? 24 : 32;
            return new Bitmap(size, size);
        }

        /// <summary>
        /// A scripts folder or snapshot shows its path where a database shows its server.
        /// </summary>
        public override string ServerText
        {
            get
            {
                if (m_Source is FolderDataSource) return ((FolderDataSource)m_Source).Path ?? string.Empty;
                if (m_Source is SnapshotSource) return ((SnapshotSource)m_Source).FileName ?? string.Empty;
                return m_Source?.ServerName ?? string.Empty;
            }
        }

        public override string DataSourceText
        {
            get
            {
                if (m_Source is FolderDataSource) return "Scripts folder";
                if (m_Source is SnapshotSource) return "Snapshot";
                if (m_Source is BackupDatabaseSource) return "Backup";
                return "Database";
            }
        }

        public override string ServerTextAsSearchString => ServerText;
        public override string DatabaseText => m_Source?.DatabaseName ?? string.Empty;
        public override string DatabaseTextAsSearchString => DatabaseText;
        public override string TargetText => DataSourceText + ": " + ServerText;
        public override string SourceText => DataSourceText + ": " + ServerText;
        public override string TargetHelpText => "The " + DataSourceText.ToLowerInvariant() + " that is changed to match the source";
        public override bool IsValid => m_Source != null && m_Source.IsValid;
    }
}
