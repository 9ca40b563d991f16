/*
 * Builds the ordered list of summary groups for a set of sync actions in one of three ways, chosen
 * by groupBy: one group per database object, one group per distinct action type, or one group per
 * run of consecutive actions with the same type. The grouping mode and the total action count are
 * kept so AllGroupsText can label the combined entry. Object grouping relies on the nested
 * ObjectDifferenceComparer both to find the distinct objects and to collect each object's actions.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Summaries
{
    internal sealed class Summary : List<SummaryGroup>
    {
        private readonly SummaryGroupBy m_GroupBy;
        private readonly int m_TotalActions;

        public Summary(
            ICollection<ISyncAction> actions,
            SynchronizationDirection direction,
            SummaryGroupBy groupBy)
        {
            m_GroupBy = groupBy;
            m_TotalActions = actions.Count;

            switch (groupBy)
            {
                case SummaryGroupBy.Object:
                    // Actions with no top-level difference go into a single "No object" group.
                    // That group is added before any object group.
                    var actionsWithoutTopLevelDifference = actions.Where(action => action.TopLevelDifference == null)
                        .ToArray();

                    if (actionsWithoutTopLevelDifference.Any())
                    {
                        var summaryGroup = new ObjectSummaryGroup(null, direction, actionsWithoutTopLevelDifference);
                        Add(summaryGroup);
                    }

                    // Distinct compares rows by owner and name rather than by reference, and keeps
                    // first-occurrence order. The Select is lazy and runs inside AddRange, where
                    // each group rescans all actions.
                    var objectSummaryGroups = actions.Select(action => action.TopLevelDifference)
                        .Where(differenceRow => differenceRow != null)
                        .Distinct(new ObjectDifferenceComparer())
                        .Select(differenceRow => CreateObjectSummaryGroup(actions, direction, differenceRow));
                    AddRange(objectSummaryGroups);
                    break;
                case SummaryGroupBy.Modification:
                    // Groups appear in order of each type's first appearance. For example, types
                    // A, B, A give two groups: A with 2 actions, then B with 1.
                    foreach (var actionType in actions.Select(action => action.ActionType).Distinct())
                    {
                        var actionsWithType = actions.Where(action => action.ActionType == actionType).ToArray();
                        AddModificationGroup(actionType, actionsWithType);
                    }
                    break;

                case SummaryGroupBy.ModificationInOrder:
                    // A group starts at index 0 and wherever the type differs from the previous
                    // action. For example, A, A, B, A gives A(2), B(1), A(1).
                    for (var i = 0; i < actions.Count; i++)
                    {
                        // ElementAt indexes directly when actions is an IList; otherwise it
                        // enumerates from the start on each call.
                        var currentActionType = actions.ElementAt(i).ActionType;
                        if (i == 0)
                        {
                            var actionsWithType = actions.TakeWhile(action => action.ActionType == currentActionType)
                            .ToArray();
                            AddModificationGroup(currentActionType, actionsWithType);
                        }
                        else
                        {
                            var previousActionType = actions.ElementAt(i - 1).ActionType;
                            if (currentActionType != previousActionType)
                            {
                                var actionsWithType = actions.Skip(i)
                                    .TakeWhile(action => action.ActionType == currentActionType).ToArray();

                                AddModificationGroup(currentActionType, actionsWithType);
                            }
                        }
                    }
                    break;
            }
        }

        public string AllGroupsText
        {
            get
            {
                var sb = new StringBuilder();
                switch (m_GroupBy)
                {
                    case SummaryGroupBy.Object:
                        sb.Append("All Objects");
                        break;
                    case SummaryGroupBy.Modification:
                    case SummaryGroupBy.ModificationInOrder:
                        sb.Append("All Modifications");
                        break;
                }
                // Only exactly one action gives the singular. Zero gives " (0 items)" and 5 gives
                // " (5 items)".
                if (m_TotalActions == 1)
                {
                    sb.Append(" (1 item)");
                }
                
                else
                {
                    sb.AppendFormat(" ({0} items)", m_TotalActions);
                }
                return sb.ToString();
            }
        }

        /// <summary>
        /// Takes every action whose top-level difference compares equal to x. Separate row
        /// instances that name the same object therefore share one group.
        /// </summary>
        private static ObjectSummaryGroup CreateObjectSummaryGroup(
            IEnumerable<ISyncAction> actions,
            SynchronizationDirection direction,
            IDifferenceRow x)
        {
            var equalityComparer = new ObjectDifferenceComparer();
            return new ObjectSummaryGroup(x, direction, actions.Where(a => equalityComparer.Equals(a.TopLevelDifference, x)));
        }

        /// <summary>
        /// Callers always pass at least the action whose type started the group, so First() has an
        /// element. The group's image is taken from that first action.
        /// </summary>
        private void AddModificationGroup(string actionType, ISyncAction[] relevantActions)
        {
            var actionImage = relevantActions.First().ActionImage;
            var summaryGroup = new ModificationSummaryGroup(actionType, actionImage, relevantActions);
            Add(summaryGroup);
        }

        /// <summary>
        /// Two rows match when their owners and their names agree. For each of these, the left
        /// value is used unless it is null or empty, then the right value, then "". Rows of
        /// different runtime types must also share an object type (left, else right).
        /// </summary>
        private sealed class ObjectDifferenceComparer : IEqualityComparer<IDifferenceRow>
        {
            public bool Equals(IDifferenceRow x, IDifferenceRow y)
            {
                if (x == null && y != null)
                {
                    return false;
                }
                if (x != null && y == null)
                {
                    return false;
                }
                // Rows of the same runtime type skip the object-type check and are compared by
                // owner and name only.
                if (x.GetType() != y.GetType())
                {
                    var xType = x.LeftObjectType ?? x.RightObjectType;
                    var yType = y.LeftObjectType ?? y.RightObjectType;
                    if (xType != yType)
                    {
                        return false;
                    }
                }
                // Example: x with LOwner null, ROwner "dbo", LName "T" and y with LOwner "dbo",
                // LName "T" both resolve to owner "dbo" and name "T", so they are equal.
                var xLOwner = LeftIfExistsElseRight(x.LOwner, x.ROwner);
                var xLName = LeftIfExistsElseRight(x.LName, x.RName);
                var yLOwner = LeftIfExistsElseRight(y.LOwner, y.ROwner);
                var yLName = LeftIfExistsElseRight(y.LName, y.RName);

                if (xLOwner != yLOwner)
                {
                    return false;
                }
                if (xLName != yLName)
                {
                    return false;
                }
                return true;
            }

            /// <summary>
            /// A constant hash puts every row in one bucket, so Distinct checks each row with
            /// Equals against all the distinct rows kept before it.
            /// </summary>
            public int GetHashCode(IDifferenceRow obj)
            {
                return 0;
            }

            private static string LeftIfExistsElseRight(string left, string right)
            {
                if (!string.IsNullOrEmpty(left))
                {
                    return left;
                }

                return !string.IsNullOrEmpty(right) ? right : "";
            }
        }
    }
}
