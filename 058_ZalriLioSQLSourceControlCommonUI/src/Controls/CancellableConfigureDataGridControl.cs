/*
 * Shows a ConfigureDataGridControl bound to a list of table data configurations loaded by a
 * cancellable operation, and replaces the grid with an explanatory cover message when the result
 * is null or an empty list.
 */
using JetBrains.Annotations;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.ThreeDatabase;
using ZalriLio.Shared.Controls.Events;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using System.Collections.Generic;
using System.ComponentModel;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls
{
    [DesignerCategory("")]
    [UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
    internal class CancellableConfigureDataGridControl : CancellableControl<IList<TableDataConfigModel>, ConfigureDataGridControl>
    {
        internal CancellableConfigureDataGridControl()
        {
            BoundValueChanging += CancellableConfigureDataGridControl_BoundValueChanging;
        }

        /// <summary>
        /// Runs just before the base stores the new value, after the grid has been bound, so the
        /// message set here overrides the cleared cover that StartOperation left.
        /// </summary>
        private void CancellableConfigureDataGridControl_BoundValueChanging(object sender, EventArg<IList<TableDataConfigModel>> e)
        {
            var value = e.Value;
            if (value == null)
            {
                SetCoverMessage(UiStrings.ConfigureDataGridControlNoValue);
                return;
            }
            // A non-empty list sets no message, so the grid stays visible.
            if (value.Count == 0)
                SetCoverMessage(UiStrings.ConfigureDataGridControlNoTables);
        }
    }
}
