using System;
using System.Collections.Generic;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.DalbeBex.Engine.Filter;
using ZalriLio.Legacy.Serialization;
using ZalriLio.Shared.SQL;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// One schema comparison: the two data sources, which way a synchronization goes, the comparison
    /// options and filter, and the user's recorded owner-mapping changes. Written from the callers
    /// (the command-line tools); Dirty marks changes not yet saved. A project file holds the
    /// sources, direction, options and filter, and the saved selections (ProjectSelections.cs).
    /// </summary>
    public partial class Project : IZalriLioSerializable
    {
        private IDataSource _dataSource1;
        private IDataSource _dataSource2;
        private SynchronizationDirection _direction = SynchronizationDirection.LeftToRight;
        private Options _comparisonOptions = Options.Default;

        /// <summary>The project file; null for a project built from the command line.</summary>
        public string FileName { get; set; }

        public IDataSource DataSource1
        {
            get { return _dataSource1; }
            set { _dataSource1 = value; Dirty = true; }
        }

        public IDataSource DataSource2
        {
            get { return _dataSource2; }
            set { _dataSource2 = value; Dirty = true; }
        }

        /// <summary>LeftToRight makes DataSource2 like DataSource1.</summary>
        public SynchronizationDirection Direction
        {
            get { return _direction; }
            set { _direction = value; Dirty = true; }
        }

        public Options ComparisonOptions
        {
            get { return _comparisonOptions; }
            set { _comparisonOptions = value; Dirty = true; }
        }

        public DifferenceFilter Filter { get; set; } = new DifferenceFilter();

        /// <summary>DateTime.MinValue until the project is compared.</summary>
        public DateTime LastCompared { get; set; }

        /// <summary>The owner-mapping changes the user made, replayed in order after each comparison.</summary>
        public List<SelectTableEvent> SelectTableActions { get; } = new List<SelectTableEvent>();

        public bool Dirty { get; private set; }

        public void SetClean()
        {
            Dirty = false;
        }

        public static Project LoadFromDisk(string fileName)
        {
            var project = (Project)NewFormatter().DeserializeRootObject(fileName, "Project", "Project");
            project.FileName = fileName;
            project.SetClean();
            return project;
        }

        public void SaveToDisk(string fileName)
        {
            NewFormatter().SerializeRootObject(fileName, "Project", this, Version);
            FileName = fileName;
            SetClean();
        }

        private static XMLSerializeFormatter NewFormatter()
        {
            var formatter = new XMLSerializeFormatter();
            formatter.AddType("Project", typeof(Project));
            formatter.AddType("LiveDatabaseSource", typeof(LiveDatabaseSource));
            formatter.AddType("FolderDataSource", typeof(FolderDataSource));
            formatter.AddType("SnapshotSource", typeof(SnapshotSource));
            formatter.AddType("BackupDatabaseSource", typeof(BackupDatabaseSource));
            formatter.AddType("SourceControlDataSource", typeof(SourceControlDataSource));
            formatter.AddType("ScaDataSource", typeof(UIProject.UIProject.ScaDataSource));
            formatter.AddType("DifferenceFilter", typeof(DifferenceFilter));
            formatter.AddType("SyncObjectSelections", typeof(SyncObjectSelections));
            formatter.AddType("ObjectSelections", typeof(List<SyncObjectSelections.ObjectSelection>));
            formatter.AddType("ObjectSelection", typeof(SyncObjectSelections.ObjectSelection));
            AddDataCompareTypes(formatter);
            return formatter;
        }

        public int Version => 2;

        public void Serialize(ISerializeFormatter formatter)
        {
            formatter.Write("DataSource1", DataSource1.GetType(), DataSource1, DataSource1.Version);
            formatter.Write("DataSource2", DataSource2.GetType(), DataSource2, DataSource2.Version);
            formatter.Write("Direction", Direction);
            formatter.Write("ComparisonOptions", ComparisonOptions.ToString());
            formatter.Write("Filter", typeof(DifferenceFilter), Filter, ((IZalriLioSerializable)Filter).Version);
            formatter.Write("SCGroupingStyle", SCGroupingStyle);
            formatter.Write("SelectedSyncObjects", typeof(SyncObjectSelections), SelectedSyncObjects, SelectedSyncObjects.Version);
            SerializeDataCompare(formatter);
        }

        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            if (versionId != 1 && versionId != 2)
                return false;
            DataSource1 = (IDataSource)formatter.ReadObject("DataSource1");
            DataSource2 = (IDataSource)formatter.ReadObject("DataSource2");
            Direction = (SynchronizationDirection)formatter.ReadEnum<SynchronizationDirection>("Direction");
            ComparisonOptions = Options.FromString(formatter.ReadString("ComparisonOptions"));
            Filter = (DifferenceFilter)formatter.ReadObject("Filter");
            SCGroupingStyle = (UIProject.GroupingStyle)formatter.ReadEnum<UIProject.GroupingStyle>("SCGroupingStyle");
            SelectedSyncObjects = (SyncObjectSelections)formatter.ReadObject("SelectedSyncObjects");
            if (versionId == 2)
                DeserializeDataCompare(formatter);
            return true;
        }
    }
}
