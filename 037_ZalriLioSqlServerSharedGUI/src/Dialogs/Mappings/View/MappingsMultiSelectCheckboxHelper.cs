/*
 * Decides which mapped objects a checkbox click applies to. If the clicked row is part of a
 * selection of two or more, it is the whole selection; otherwise it is just the clicked row's
 * object. The chosen set goes to the caller's callback, and the mouse event is marked handled so
 * the checkbox does not toggle by itself.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ZalriLio.SqlServer.SharedGUI.Dialogs.Mappings.Controls;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Mappings.View
{
    static class MappingsMultiSelectCheckboxHelper<TMappedObject> where TMappedObject : class
    {
        public static void Checkbox_OnPreviewMouseDown(object sender, MouseButtonEventArgs e,
            ObjectMappingsControl objectMappingsControl,
            System.Action<object> includeExcludeAll)
        {
            var selectedTables = objectMappingsControl.SelectedMappedObjects;

            // Example: with three rows selected, a click on one of them gives all three; a click
            // on an unselected row, or with only one row selected, gives a one-item list.
            var columnsToUpdate = MoreThanOneSelectedObjectAndClickedObjectIsInSelection(sender, selectedTables)
                    ? selectedTables
                    : new List<TMappedObject> {GetMappedObjectFromCheckbox(sender)};

            includeExcludeAll(columnsToUpdate);
            e.Handled = true;
        }

        private static bool MoreThanOneSelectedObjectAndClickedObjectIsInSelection(object eventSender, object selectedObjects)
        {
            var list = selectedObjects as System.Collections.IList;
            // A selection that is not an IList counts as no selection, so the click falls back to
            // the single clicked object.
            var selectedMappedTables = selectedObjects is System.Collections.IList ? list.Cast<TMappedObject>().ToList() : null;
            var mappedTable = GetMappedObjectFromCheckbox(eventSender);

            if (selectedMappedTables == null || mappedTable == null || selectedMappedTables.Count <= 1) return false;

            return selectedMappedTables.Contains(mappedTable);
        }

        private static TMappedObject GetMappedObjectFromCheckbox(object eventSender)
        {
            // This is null when the sender is not a FrameworkElement or its data context is of
            // another type.
            return (eventSender as FrameworkElement)?.DataContext as TMappedObject;
        }
    }
}
