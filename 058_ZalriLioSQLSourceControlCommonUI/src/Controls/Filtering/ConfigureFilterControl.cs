/*
 * Puts a filter chooser and a rule builder side by side and keeps them in step. Picking a filter
 * type in the chooser shows it in the builder, deleting a rule in the chooser tells the builder,
 * and any builder update makes the chooser rebuild. Initialize must run before
 * SetDisplayObjectType or SaveState, because both use the getter and factory it stores. It reads
 * the bound database's difference filter set and gives it to both child controls. SaveState writes
 * the grid's edits into that set and applies it to the currently bound database.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.SQLSourceControl.Engine.CompareEngineImpl.SocEngine.Filtering;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.TwoDatabase.Filters;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.Shared.SQL;
using ObjectType = ZalriLio.DalbeBex.Engine.ObjectType;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.Filtering
{
    internal partial class ConfigureFilterControl : UserControl
    {
        private IBoundDatabaseGetter m_BoundDatabaseGetter;
        private IFilterTypeFactory m_FilterTypeFactory;
        private IDifferenceFilterSet m_DifferenceFilterSet;
 
        internal ConfigureFilterControl()
        {
            InitializeComponent();
            
            Text = UiStrings.ConfigureFilterTabControlTitle;

            m_InteractiveHelp.AssociatedControl = m_HelpLabel;

            m_FilterChooserControl.OnFilterTypeChosen += (_, args) =>
            {
                m_RuleBuilderControl.DisplayObjectType = args.FilterType;
            };

            m_FilterChooserControl.OnFilterRuleDeleted += (_, args) =>
            {
                m_RuleBuilderControl.RuleDeleted(args.FilterType);
            };

            m_RuleBuilderControl.FilterUpdated += (sender, e) =>
            {
                m_FilterChooserControl.Rebuild();
            };
        }
        
        public void Initialize(IBoundDatabaseGetter boundDatabaseGetter, IFilterTypeFactory filterTypeFactory)
        {
            m_BoundDatabaseGetter = boundDatabaseGetter;
            m_FilterTypeFactory = filterTypeFactory;

            // Throws when no database is bound. The getter and factory are stored before this
            // check, so they stay set even when it throws.
            if (!boundDatabaseGetter.TryGetCurrentBoundDatabase(out var boundDatabase))
                throw new InvalidOperationException("This settings control is only valid for linked databases");

            m_DifferenceFilterSet = boundDatabase.DifferenceFilterSet;
            // The rule builder and the chooser are both given the same filter set reference, and
            // SaveState later applies that reference.
            var ruleBuilder = new RuleBuilder(m_DifferenceFilterSet);
            m_RuleBuilderControl.Initialize(ruleBuilder);
            m_FilterChooserControl.LoadFilter(m_DifferenceFilterSet);
        }

        internal IEnumerable<ObjectType> ObjectTypes
        {
            set { SetDisplayObjectType(value); }
        }

        public void SetDisplayObjectType(IEnumerable<ObjectType> containedObjectTypes)
        {
            // When the factory cannot build a filter type from the list, the chooser keeps its
            // current display type.
            if (m_FilterTypeFactory.TryCreate(containedObjectTypes.ToList(), out var filterType))
                m_FilterChooserControl.DisplayObjectType = filterType;
        }

        public void SaveState()
        {
            // Pending grid edits are flushed first so they are included in what is applied. The
            // bound database is looked up again here instead of being reused from Initialize.
            m_RuleBuilderControl.SaveFilterFromGrid();
            if (!m_BoundDatabaseGetter.TryGetCurrentBoundDatabase(out var boundDatabase))
                throw new InvalidOperationException("This settings control is only valid for linked databases");
            boundDatabase.ApplyNewDifferenceFilter(m_DifferenceFilterSet);
        }
    }
}
