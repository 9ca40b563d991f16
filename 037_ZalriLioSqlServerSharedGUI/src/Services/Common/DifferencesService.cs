/*
 * Drives the differences grid and the object differences viewer from comparison results, and
 * reports errors to the user. DifferencesService fills, refills or empties the grid and keeps
 * IsDifferenceBinding in line with it, and that flag gates four commands. Its project-change
 * handler chooses between a fresh show and an update that keeps row selections. ErrorService logs
 * each reported message and then shows it in a modal error box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Ninject;
using ZalriLio.Compare.CommonUI.Interfaces;
using ZalriLio.Compare.CommonUI.Interfaces.CurrentProjectService;
using ZalriLio.Compare.CommonUI.Interfaces.ErrorService;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.DependencyInjection;
using ZalriLio.Compare.CommonUI.Shared.Infrastructure.EventAggregation;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.Compare.CommonUI.Shared.Data;
using ZalriLio.Shared.Utils;
using ZalriLio.SqlServer.SharedGUI.Controls.DifferencesGrid;
using ZalriLio.SqlServer.SharedGUI.Events;
using ZalriLio.SqlServer.SharedGUI.Forms.MainForm;
using ZalriLio.SqlServer.SharedGUI.Infrastructure.Commands;
using ZalriLio.SqlServer.SharedGUI.Model;
using ZalriLio.SqlServer.SharedGUI.Model.Schema;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Services.Common
{
    /// <summary>
    /// Keeps the differences grid, the object viewer and the four differences commands in step. It
    /// also listens for DifferenceChanged to track the current row, and for project changes to
    /// reset the viewer and the selection and to show the project's comparison results.
    /// </summary>
    internal class DifferencesService : IDifferencesService,
        IListener<DifferenceChanged>, IListener<MainformProjectChanged>
    {
        private readonly ICommandService m_CommandService;
        private readonly IDifferencesGridControl m_DifferencesGridControl;
        private readonly IEventAggregator m_EventAggregator;
        private readonly IMainForm m_MainForm;
        private readonly IRowLevelSelectionsService m_SelectionsService;
        private readonly ICurrentProjectService m_CurrentProjectService;
        /// <summary>
        /// Holds the project whose results the grid last showed, compared by reference with the
        /// current project to tell a refresh from a new project.
        /// </summary>
        private ZalriLio.Compare.CommonUI.Shared.IProject m_ShownProject;

        public DifferencesService(IMainForm mainForm, ICommandService commandService,
            IRowLevelSelectionsService selectionsService, IDifferencesGridControl differencesGridControl,
            IEventAggregator eventAggregator, ICurrentProjectService currentProjectService)
        {
            m_CurrentProjectService = currentProjectService;
            m_MainForm = mainForm;
            m_EventAggregator = eventAggregator;
            m_SelectionsService = selectionsService;
            m_DifferencesGridControl = differencesGridControl;
            m_CommandService = commandService;

            m_EventAggregator.AddListener(this);
            // Only include-all and exclude-all get executers here; Find and GroupBy are only
            // enabled or disabled by this class.
            HookUpCommands();
        }

        /// <summary>
        /// True while the grid shows comparison rows; every method that fills or empties the grid
        /// sets it before calling EnableDisableCommands.
        /// </summary>
        public bool IsDifferenceBinding { get; private set; }
        public bool IsDifferenceSelected => m_DifferencesGridControl.IsDifferenceSelected;
        public bool DifferenceVisible => m_MainForm.ObjectDifferencesViewerVisible;
        /// <summary>
        /// Null when no single row is current, after HideDifference or a multi-row
        /// DifferenceChanged.
        /// </summary>
        public IDifferenceRow CurrentDifference { get; private set; }

        public void HideDifferences()
        {
            // The binding is cleared and the grid is emptied with an empty array, so
            // EnableDisableCommands then turns all four commands off.
            m_MainForm.HideDifferencesGrid();
            IsDifferenceBinding = false;
            m_DifferencesGridControl.Populate(new IDifferenceRow[] { });
            EnableDisableCommands();
        }

        public void ShowDifferences(IEnumerable<IDifferenceRow> differenceList)
        {
            // The grid is filled before it is shown and its selection cleared afterward, so a new
            // result set starts with no rows selected.
            IsDifferenceBinding = true;
            m_DifferencesGridControl.Populate(differenceList);
            m_MainForm.ShowDifferencesGrid();
            m_DifferencesGridControl.ClearSelection();
            EnableDisableCommands();
        }

        public void UpdateDifferences(IEnumerable<IDifferenceRow> differenceList)
        {
            // Copied to a list because the rows are used twice, once to fill the grid and again to
            // prune selections.
            var differences = new List<IDifferenceRow>(differenceList);
            IsDifferenceBinding = true;
            // Selected rows are read before Populate replaces the grid contents, then put back by
            // UpdateSelections after ClearSelection.
            var selectedDiffs = m_DifferencesGridControl.GetSelectedDifferences();

            m_DifferencesGridControl.Populate(differences);
            m_MainForm.ShowDifferencesGrid();
            m_DifferencesGridControl.ClearSelection();
            UpdateSelections(selectedDiffs, differences);
            EnableDisableCommands();
        }

        public void HideDifference()
        {
            m_MainForm.HideObjectDifferencesViewer();
            CurrentDifference = null;
        }

        public void ShowSingleDifference(IDifferenceRow differenceRow)
        {
            // Sent before the viewer is shown; this service also listens for DifferenceChanged,
            // which is how CurrentDifference gets set.
            m_EventAggregator.SendMessage<DifferenceChanged>(DifferenceChanged.SingleDiff(differenceRow));
            m_MainForm.ShowObjectDifferencesViewer();
        }

        public void ShowMultipleDifferences()
        {
            m_EventAggregator.SendMessage<DifferenceChanged>(DifferenceChanged.MultipleDiffs());
            m_MainForm.ShowObjectDifferencesViewer();
        }

        public void IncludeAll()
        {
            m_DifferencesGridControl.SelectAllNone(true);
            EnableDisableCommands();
        }

        public void ExcludeAll()
        {
            m_DifferencesGridControl.SelectAllNone(false);
            EnableDisableCommands();
        }

        public void GroupBy(GroupingStyle groupingStyle)
        {
            m_MainForm.GroupingStyle = groupingStyle;
            // The style goes to the form, to the grid as its integer value, and out as
            // GroupingStyleChanged for other listeners.
            m_DifferencesGridControl.GroupingStyle = (int) groupingStyle;
            m_EventAggregator.SendMessage<GroupingStyleChanged>(new GroupingStyleChanged(groupingStyle));
            EnableDisableCommands();
        }

        public string FindPhrase => m_DifferencesGridControl.FindPhrase;

        public void ClearFind()
        {
            m_DifferencesGridControl.ClearFind();
            EnableDisableCommands();
        }

        public void Find(string findPhrase)
        {
            m_DifferencesGridControl.Find(findPhrase);
            EnableDisableCommands();
        }

        public int ApplyFilter(IDifferenceFilter differenceFilter)
        {
            // The viewer closes when it shows several rows, with CurrentDifference null, or a row
            // the new filter hides. The filter is then applied and the grid's result is returned
            // unchanged.
            if (DifferenceVisible && (CurrentDifference == null ||
                differenceFilter.IsExcluded(CurrentDifference)))
                HideDifference();

            return m_DifferencesGridControl.ApplyFilter(differenceFilter);
        }

        public void OnNext(DifferenceChanged message)
        {
            // A multi-row selection leaves no single current row.
            CurrentDifference = message.MultipleDiffsSelected ? null : message.DifferenceRow;
        }

        public void OnNext(MainformProjectChanged message)
        {
            // New results of the project the grid already shows (a refresh compares the current
            // project itself) keep the user's selection.
            var refresh = IsDifferenceBinding && m_CurrentProjectService.CurrentProject == m_ShownProject;
            // Recorded before the grid is refilled, so the next project change compares against
            // this project.
            m_ShownProject = m_CurrentProjectService.CurrentProject;
            // The viewer closes on every project change, refresh or not.
            HideDifference();
            if (!refresh)
                m_DifferencesGridControl.ClearSelection();
            // The project's comparison results, while it has any, fill the grid.
            if (m_CurrentProjectService.ComparisonState is SqlServerComparisonState comparison)
            {
                m_MainForm.ShowContent();
                // Example: comparing project P and then re-running P takes UpdateDifferences the
                // second time, while opening project Q instead takes ShowDifferences after the
                // selection was cleared.
                if (refresh)
                    UpdateDifferences(SchemaDifferenceRow.CreateRows(comparison));
                else
                    ShowDifferences(SchemaDifferenceRow.CreateRows(comparison));
            }
            else
            {
                // With no comparison results, the grid is emptied, the commands are disabled and
                // the content area is hidden.
                HideDifferences();
                m_MainForm.HideContent();
            }
        }

        private void UpdateSelections(IEnumerable<IDifferenceRow> selectedDiffs,
            List<IDifferenceRow> differences)
        {
            // Re-adds each previously selected row, then hands the new row list to
            // ClearUnusedSelections.
            foreach (var selectedDiff in selectedDiffs)
                m_DifferencesGridControl.AddSelection(selectedDiff);

            m_SelectionsService.ClearUnusedSelections(differences);
        }

        private void HookUpCommands()
        {
            m_CommandService[Command.DifferencesIncludeAll].Executer += IncludeAll;
            m_CommandService[Command.DifferencesExcludeAll].Executer += ExcludeAll;
        }

        private void EnableDisableCommands()
        {
            // All four commands follow the binding flag alone, whatever the selection or find
            // state.
            m_CommandService[Command.DifferencesIncludeAll].Enabled = IsDifferenceBinding;
            m_CommandService[Command.DifferencesExcludeAll].Enabled = IsDifferenceBinding;
            m_CommandService[Command.DifferencesFind].Enabled = IsDifferenceBinding;
            m_CommandService[Command.DifferencesGroupBy].Enabled = IsDifferenceBinding;
        }
    }

    internal class ErrorService : IErrorService
    {
        private readonly ILogger m_Logger;

        public ErrorService()
        {
            // LoggingService is read on the next line and set nowhere else in this class, so this
            // call must come first.
            ObjectFactory.Inject(this);
            m_Logger = LoggingService.GetLogger("Error Reported");
        }

        [Inject]
        [Obfuscation(Exclude = true)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ILoggingService LoggingService { get; set; }

        public void DisplayError(string message)
        {
            // Logged before the box is shown, since the box blocks until the user closes it.
            m_Logger.Error(message);
            MessageBox.Show(message, SQLApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }

        public void DisplayError(Exception exception, string message)
        {
            m_Logger.Error(message, exception);
            MessageBox.Show(message, SQLApplication.Name, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }
}
