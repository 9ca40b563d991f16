/*
 * Shows a cancellable grid where the user chooses which tables keep their data in source control.
 * Each time the control becomes visible, it loads that configuration from the bound database, and
 * SaveState writes the choices back. Initialize must run before the control is shown, because the
 * visibility handler and SaveState both use the database and reporter it stores.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Analytics;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.TwoDatabase.Data;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    partial class ConfigureDataControl : UserControl
    {
        private IBoundDatabase m_BoundDatabase;
        private IUsageReporter m_UsageReporter;

        internal ConfigureDataControl()
        {
            InitializeComponent();

            Text = UiStrings.ConfigureDataFormTitle;
            m_InteractiveHelpAnchor.AssociatedControl = m_HelpLabel;

            // The configuration reloads each time the control is shown, and hiding the control
            // does nothing.
            VisibleChanged += (sender, e) => OnVisibleChanged();
        }

        public void Initialize(IBoundDatabaseGetter boundDatabaseGetter, IUsageReporter usageReporter)
        {
            // Throws when no database is bound, so the later handlers always have one to use.
            if (!boundDatabaseGetter.TryGetCurrentBoundDatabase(out m_BoundDatabase))
                throw new InvalidOperationException("Couldn't get bound database in configure data form");
            m_UsageReporter = usageReporter;
        }

        private void OnVisibleChanged()
        {
            if (Visible)
            {
                var operation = m_BoundDatabase.GetCancellableTableDataConfig();
                m_CancellableConfigureDataControl.StartOperation(operation);
            }
        }

        public IEnumerable<DatabaseObjectId> InitialHightlightedItem
        {
            set
            {
                // Only a single table gets highlighted; an empty set, several items, or one
                // non-table object leave the highlight unchanged.
                if (value.Count() == 1)
                {
                    DatabaseObjectId table = value.Single();
                    if (table.ObjectType == DalbeBex.Engine.ObjectType.Table)
                        m_CancellableConfigureDataControl.BindableControl.InitiallyHighlightedTable = table;
                }
            }
        }

        public void SaveState()
        {
            var data = m_CancellableConfigureDataControl.BindableControl.BoundValue;
            // A null bound value skips both the store update and the usage event.
            if (data != null)
            {
                var storeData = data.Select(t => new TableDataConfigRecordModel(t.ObjectId, t.Selected,t.InWorkingBase));
                m_BoundDatabase.UpdateStore(storeData);
                // For example, five rows with two selected send two selected and three not
                // selected.
                m_UsageReporter.Send(AnEvent.Called("staticdata.link.savestate")
                                     .WithProperty("tables-selected", data.Count(p => p.Selected))
                                     .WithProperty("tables-not-selected", data.Count(p => !p.Selected)));
            }
        }
    }
}
