/*
 * Displays the revision history of a bound database, loaded by a cancellable operation that the
 * constructor starts. In selectable mode the user picks a revision and closes with Select.
 * Otherwise the user can start schema or data reverts and revision comparisons through the SSMS
 * integration link. Each grid selection updates ValidSelection, Revision and Comment, which
 * callers can read after the dialog closes. It also enables the buttons according to whether the
 * selected row changed schema, static data or both. Every revert and compare works out the server
 * name from the bound database's connection string and passes it along with the database name.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Microsoft.Data.SqlClient;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.EventArguments;
using ZalriLio.SQLSourceControl.CommonUI.RGEUI;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Model;
using ZalriLio.SQLSourceControl.Engine.Model.Vcs;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Resources.CommonUI.RGEUI;
using ZalriLio.Shared.Controls.Help;
using ZalriLio.Vcs.Definitions.Interfaces;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
    [SuppressMessage("Microsoft.Maintainability", "CA1501:AvoidExcessiveInheritance"), SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal partial class ShowHistoryForm : BaseFormWithButtons
    {
        /// <summary>
        /// Source of the connection string and database name for every revert and compare call.
        /// </summary>
        private readonly IBoundDatabase m_BoundDatabase;
        private readonly SsmsIntegrationProviderLink m_SsmsIntegrationProviderLink;

        /// <summary>
        /// Carried by the grid's revert and compare events to say whether schema or static data is
        /// meant.
        /// </summary>
        internal enum RevertType
        {
            Schema,
            Data
        }

        /// <summary>
        /// True only when the last selected row changed schema or static data; the revert methods
        /// without parameters throw while it is false.
        /// </summary>
        public bool ValidSelection { get; private set; }
        /// <summary>
        /// Revision and Comment are copied from every selection event, even when the row makes
        /// ValidSelection false.
        /// </summary>
        public SourceControlRevision Revision { get; private set; }
        public string Comment { get; private set; }
        /// <summary>
        /// Resolves the view controller and integration link from the service locator and passes
        /// them to the full constructor.
        /// </summary>
        internal ShowHistoryForm(IBoundDatabase boundDatabase, BreadcrumbTrail breadcrumbs, ICancellableOperation<IHistoryEntries> operation, bool selectable, IVcsOptions engineOptions, HelpSystem helpSystem)
            : this(boundDatabase, breadcrumbs, operation, selectable, ServiceLocator.Get<IViewController>(), ServiceLocator.Get<SsmsIntegrationProviderLink>(), engineOptions, helpSystem)
        {
        }

        /// <summary>
        /// Starts the history load at once, as ShowHistoryForCompareForm (its copy for Compare) does.
        /// A selected row with changes makes the selection valid and enables Select or the revert
        /// buttons; the grid's revert menu and compare menu act on the rows clicked.
        /// </summary>
        internal ShowHistoryForm(IBoundDatabase boundDatabase, BreadcrumbTrail breadcrumbs, ICancellableOperation<IHistoryEntries> operation, bool selectable, IViewController viewController, SsmsIntegrationProviderLink ssmsIntegrationProviderLink, IVcsOptions engineOptions, HelpSystem helpSystem)
            : base(ServiceLocator.Get<UIOptions>())
        {
            InitializeComponent();
            m_BoundDatabase = boundDatabase;
            m_SsmsIntegrationProviderLink = ssmsIntegrationProviderLink;
            Text = UiStrings.ShowHistoryTitle;
            m_HistoryForLabel.Text = UiStrings.ShowHistoryHistoryFor;
            m_HistoryForNameLabel.Text = breadcrumbs.ToString();
            // All action buttons start disabled here and are enabled only by the selection handler
            // below.
            SetVisibilities(selectable);
            if (selectable)
            {
                m_CancelButton.Text = UiStrings.ShowHistorySelectableCloseButton;
                m_SelectButton.Text = UiStrings.ShowHistorySelectableSelectButton;
            }
            // In selectable mode the grid's revert menu is turned off, so the dialog only picks a
            // revision.
            m_HistoryGridControl.BindableControl.RevertMenuEnabled = !selectable;
            m_HistoryGridControl.BindableControl.OnSelectionChanged += (sender, e) =>
            {
                // Example: a row with only static data changes gives ValidSelection true, Select
                // enabled, schema revert disabled and data revert enabled.
                ValidSelection = e.SchemaChanged || e.StaticDataChanged;
                Revision = e.Revision;
                Comment = e.Comment;
                m_SelectButton.Enabled = ValidSelection;
                m_RevertSchemaButton.Enabled = e.SchemaChanged;
                m_RevertDataButton.Enabled = e.StaticDataChanged;
            };
            m_HistoryGridControl.BindableControl.OnRevertToRevisionClicked += (sender, e) =>
            {
                // Any type other than Data goes to the schema revert.
                if (e.Type == RevertType.Data)
                    DoDataRevert(e.Revision);
                else
                    DoSchemaRevert(e.Revision);
            };
            m_HistoryGridControl.BindableControl.OnCompareRevisionsClicked += (sender, e) => DoCompareRevisions(e);
            m_RevertSchemaButton.Click += (sender, e) => DoSchemaRevert();
            m_RevertDataButton.Click += (sender, e) => DoDataRevert();
            // Started last, so every handler above is attached before the grid can report rows or
            // selections.
            m_HistoryGridControl.StartOperation(operation);
        }

        /// <summary>
        /// Selectable mode shows only Select; otherwise the two revert buttons, divider line,
        /// reinstate label and its help anchor are shown. Every action button starts disabled
        /// either way.
        /// </summary>
        private void SetVisibilities(bool selectable)
        {
            m_SelectButton.Visible = selectable;
            m_SelectButton.Enabled = false;
            m_RevertSchemaButton.Visible = !selectable;
            m_RevertSchemaButton.Enabled = false;
            m_RevertDataButton.Visible = !selectable;
            m_RevertDataButton.Enabled = false;
            m_Line.Visible = !selectable;
            m_ReinstateLabel.Visible = !selectable;
            m_ReinstateHelpAnchor.Visible = !selectable;
        }

        /// <summary>
        /// Used by the schema button and acts on the stored Revision; the check stops a revert when
        /// the selected row has no changes.
        /// </summary>
        private void DoSchemaRevert()
        {
            if (!ValidSelection)
                throw new InvalidOperationException("Cannot do Revert if invalid revision is selected");
            DoSchemaRevert(Revision);
        }

        /// <summary>
        /// Data counterpart of the schema button handler, with the same check on the stored
        /// Revision.
        /// </summary>
        private void DoDataRevert()
        {
            if (!ValidSelection)
                throw new InvalidOperationException("Cannot do Data Revert if invalid revision is selected");
            DoDataRevert(Revision);
        }

        private void DoCompareRevisions(CompareRevisionsEventArgs eventArgs)
        {
            // The DataSource part of the connection string is taken as the server name; for a
            // string with Server=host1 this gives host1.
            string serverName = new SqlConnectionStringBuilder(m_BoundDatabase.DatabaseConnection.ConnectionString).DataSource;
            switch (eventArgs.ComparisonType)
            {
                case RevertType.Data:
                    m_SsmsIntegrationProviderLink.DataCompareRevisions(serverName, m_BoundDatabase.DatabaseId.DatabaseName,
                                                           eventArgs.SourceRevision, eventArgs.TargetRevision);
                    break;
                case RevertType.Schema:
                    m_SsmsIntegrationProviderLink.CompareRevisions(serverName, m_BoundDatabase.DatabaseId.DatabaseName,
                                                           eventArgs.SourceRevision,
                                                           eventArgs.TargetRevision);
                    break;
                default:
                    // Reached only for a RevertType value outside its two named members.
                    throw new ArgumentOutOfRangeException();
            }
        }

        /// <summary>
        /// Used by both the button path and the grid's revert menu, with the revision taken from
        /// the click.
        /// </summary>
        private void DoSchemaRevert(SourceControlRevision revision)
        {
            string serverName = new SqlConnectionStringBuilder(m_BoundDatabase.DatabaseConnection.ConnectionString).DataSource;
            m_SsmsIntegrationProviderLink.RevertSchemaToRevision(serverName, m_BoundDatabase.DatabaseId.DatabaseName, revision);
        }

        private void DoDataRevert(SourceControlRevision revision)
        {
            string serverName = new SqlConnectionStringBuilder(m_BoundDatabase.DatabaseConnection.ConnectionString).DataSource;
            m_SsmsIntegrationProviderLink.RevertDataToRevision(serverName, m_BoundDatabase.DatabaseId.DatabaseName, revision);
        }
    }
}
