/*
 * Wraps another selector. In the single-database development model it first narrows the current
 * selection to changes by the current user, then passes the same list on. In every other model the
 * list goes straight through unchanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.Selection
{
    /// <summary>
    /// Selects differences according to whether they were last changed by the current user.
    /// Delegates to a contained IDifferencesSelector.
    /// </summary>
    sealed class CurrentUserDifferencesSelector : IDifferencesSelector
    {
        readonly IDifferencesSelector m_DifferencesSelector;
        readonly DevelopmentModel m_Model;

        public CurrentUserDifferencesSelector(IDifferencesSelector differencesSelector, DevelopmentModel model)
        {
            if (differencesSelector == null)
                throw new ArgumentNullException("differencesSelector");
            m_DifferencesSelector = differencesSelector;
            m_Model = model;
        }

        public void Select(IEnumerable<IDifference> differences)
        {
            // Materialising the sequence once means the filtering pass and the wrapped selector
            // work on the same difference objects, even if the source is lazy or can be enumerated
            // only once.
            var differencesList = differences.ToList();
            if (m_Model == DevelopmentModel.SingleDatabase)
            {
                // This only ever clears selections. An unselected difference stays unselected, and
                // a selected one stays selected only if its AssociatedUser is the current user.
                // Differences that cannot be selected are not touched.
                foreach (var difference in differencesList.Where(d => d.CanBeSelected))
                    difference.Selected = difference.Selected && difference.AssociatedUser.IsCurrentUser;
            }
            m_DifferencesSelector.Select(differencesList);
        }
    }
}
