/*
 * Shows the changes that can be reverted in the bound database, pre-ticks the objects the caller
 * asked for, and hands the ticked changes to a revert controller. The caller must call Initialize
 * before the form is shown, because OnShown starts loading changes from the bound database that
 * Initialize stores. The loaded change set reaches OnBoundValueChanging, which shows a cover
 * message or applies the initial selection. Selection changes in the grid turn the accept button
 * on or off. On accept, an OK result from the controller announces a database context change and
 * closes the form. Any other result reloads the list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using ZalriLio.Shared.Controls.Events;
using ZalriLio.SQLSourceControl.CommonUI.Controls;
using ZalriLio.SQLSourceControl.CommonUI.Controls.DifferencesGrid;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.Engine.Diff;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.Engine.Utils;
using ZalriLio.SQLSourceControl.Engine.Utils.NinjectExtensions;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.SQLSourceControl.UI.Services.Events;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
    internal partial class RevertChangesForm : BaseFormWithButtons
    {
        private IWinformsRevertController m_RevertController;
        private IBoundDatabase m_BoundDatabase;
        public IDatabaseObjectCollection InitiallySelectedObjects { get; set; } = null;

        internal RevertChangesForm() : base(ServiceLocator.Get<UIOptions>())
        {
            InitializeComponent();

            // Ties the help icon to the label so the two act together.
            m_RevertInteractiveHelp.AssociatedControl = m_HelpLabel;

            m_ChangesListGridControl.DifferencesListObjectNameColumnHeader = UiStrings.ToRevertListObjectNameColumnHeader;
            m_ChangesListGridControl.DifferenceTypeColumnHeader = UiStrings.RevertChangesFormActionOnRevert;
            m_ChangesListGridControl.GetBlobImageForObjectType = UiUtils.GetImageForPresentableObjectType;

            m_ChangesListGridControl.DifferenceTypePrefix = UiStrings.RevertChangesFormUndoPrefix;
            m_ChangesListGridControl.BoundValueChanging += OnBoundValueChanging;
            m_ChangesListGridControl.BindableControl.SelectedDifferenceChanged += (s, e) =>
            {
                // The designer starts this button disabled, so it becomes usable only while at
                // least one change is ticked.
                m_AcceptButton.Enabled = e.SelectedChanges.Any();
            };

            m_ChangesListGridControl.FormatObjectNameColumn();
            m_HelpLabel.Text = UiStrings.RevertHelpText;
            m_AcceptButton.Text = UiStrings.RevertChangesFormRevertSelected;
            m_CancelButton.Text = UiStrings.RevertChangesFormCancelButton;

            this.Text = UiStrings.RevertChangesFormTitle;

            m_ChangesListGridControl.BindableControl.WarningColumnVisible = false;
        }

        public void Initialize(IWinformsRevertController revertController, IBoundDatabase boundDatabase)
        {
            if (revertController == null) throw new ArgumentNullException(nameof(revertController));
            if (boundDatabase == null) throw new ArgumentNullException(nameof(boundDatabase));

            m_RevertController = revertController;
            m_BoundDatabase = boundDatabase;

            m_DatabaseContextLabel.Initialize(ServiceLocator.Get<IViewController>(), ServiceLocator.Get<UIOptions>());
            // The associated-user column is shown only for databases linked under the centralized
            // development model.
            m_ChangesListGridControl.BindableControl.AssociatedUserColumnVisible = m_BoundDatabase.LinkedDatabaseDetails.DevModel == DevelopmentModel.CentralizedDevelopment;
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            // Loading starts here rather than in the constructor because it needs the bound
            // database that Initialize stores.
            BindChangeSet();
        }

        private void OnBoundValueChanging(object sender, EventArg<IChangeSet> e)
        {
            var value = e.Value;

            // A null change set gets the no-change-set message and no selection pass.
            if (value == null)
            {
                m_ChangesListGridControl.SetCoverMessage(UiStrings.RevertChangesNoChangeSetMessage);
                return;
            }

            // The no-changes message appears only when nothing changed and nothing was filtered
            // out. A set with zero changes but some filtered objects still goes through the
            // selection pass.
            if (value.Changes.Count == 0 && value.NumberOfFilteredObjects == 0)
            {
                m_ChangesListGridControl.SetCoverMessage(UiStrings.RevertChangesNoChangesMessage);
                return;
            }

            SelectOnlyDesiredObjects(value);
        }

        private void SelectOnlyDesiredObjects(IChangeSet changeSet)
        {
            // InitiallySelectedObjects defaults to null, so it must be set before a change set
            // arrives. The HashSet gives a quick lookup for each change.
            var objectsToSelect = new HashSet<DatabaseObjectId>(InitiallySelectedObjects.ObjectIds);

            // Changes that cannot be selected are left untouched. A schema-compare change is
            // ticked only if its name, owner and converted type form an id in the requested set.
            // Every other selectable change is unticked.
            foreach (var change in changeSet.RawChanges.Where(d => d.CanBeSelected))
                if (ObjectTypeUtils.IsSchemaCompareObject(change.ObjectType))
                {
                    var objectId = new DatabaseObjectId(change.ObjectName, change.OwnerName, change.ObjectType.ConvertObjectType());
                    change.Selected = objectsToSelect.Contains(objectId);
                }
                else
                    change.Selected = false;
        }

        private void BindChangeSet()
        {
            // The grid takes an operation that yields IChangeSet, so the revertable-changes
            // operation is wrapped to present its ToRevertChangeSet result under that type.
            var operation = new CancellableOperationTypeConverter<ToRevertChangeSet, IChangeSet>(m_BoundDatabase.GetCancellableRevertableChanges());

            BindChangeSet(operation);
        }

        private void BindChangeSet(ICancellableOperation<IChangeSet> operation)
        {
            m_ChangesListGridControl.StartOperation(operation);
        }

        private void OnAcceptButtonClick(object sender, EventArgs e)
        {
            // The cast holds because BindChangeSet only starts the grid with the wrapped
            // ToRevertChangeSet operation.
            var changeSet = (ToRevertChangeSet) m_ChangesListGridControl.Value;

            if (m_RevertController.RevertChangeSet(changeSet) == DialogResult.OK)
            {

                // Other listeners hear of the context change before the form closes.
                ServiceLocator.Get<IEventAggregator>().SendMessage<DatabaseContextChangedEvent>();
                this.Close();
            }
            else
            {
                // Any result other than OK reloads the changes from the bound database. That load
                // passes through OnBoundValueChanging again.
                BindChangeSet();
            }
        }

        private void OnFormClosed(object sender, FormClosedEventArgs e)
        {
            // When the form closes, the grid is given a null operation instead of a new load.
            BindChangeSet(null);
        }
    }
}
