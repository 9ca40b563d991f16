using System;
using System.Collections.Generic;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.DalbeBex.Engine.Filter;
using ZalriLio.Shared.SQL;

namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// One schema comparison: the two data sources, which way a synchronization goes, the comparison
    /// options and filter, and the user's recorded owner-mapping changes. Written from the callers
    /// (the command-line tools); Dirty marks changes not yet saved.
    /// </summary>
    public class Project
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
    }
}
