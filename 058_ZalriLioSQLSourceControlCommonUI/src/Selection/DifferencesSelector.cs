/*
 * Remembers a set of owner/name pairs and later reapplies them. SaveSelectedState stores a
 * snapshot, and Select marks each selectable difference selected exactly when it matches a stored
 * pair. ClearSavedState drops the snapshot, after which Select leaves every selection as it is.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;

namespace ZalriLio.SQLSourceControl.CommonUI.Selection
{
    /// <summary>
    /// Selects differences according to whether an object with the same name was previously selected.
    /// </summary>
    sealed class DifferencesSelector : IDifferencesSelector
    {
        IEnumerable<SelectedObject> m_SelectedDifferences;

        public void Select(IEnumerable<IDifference> differences)
        {
            // With no saved snapshot, Select changes nothing.
            if (m_SelectedDifferences != null)
            {
                foreach (var difference in differences.Where(d => d.CanBeSelected))
                {
                    // This overwrites the flag in both directions, so a selectable difference
                    // missing from the snapshot becomes unselected.
                    difference.Selected = m_SelectedDifferences.Any(selectedObject => DifferencesAreForSameObject(selectedObject, difference));
                }
            }
        }

        bool DifferencesAreForSameObject(SelectedObject first, IDifference second)
        {
            // The match is case-sensitive on both parts, so dbo.Orders does not match DBO.Orders.
            // A null owner matches only a null OwnerName.
            return string.Equals(first.Owner, second.OwnerName, StringComparison.InvariantCulture) && string.Equals(first.Name, second.ObjectName, StringComparison.InvariantCulture);
        }

        public void SaveSelectedState(IEnumerable<SelectedObject> selectedObjects)
        {
            // ToList copies the pairs, so later changes to the caller's sequence do not alter what
            // Select reapplies.
            m_SelectedDifferences = selectedObjects.ToList();
        }

        public void ClearSavedState()
        {
            m_SelectedDifferences = null;
        }
    }
}
