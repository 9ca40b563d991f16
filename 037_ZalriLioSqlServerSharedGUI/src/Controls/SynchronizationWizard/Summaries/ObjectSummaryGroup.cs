/*
 * Groups the sync actions that belong to one database object. The group is titled with the
 * object's fully qualified name from the side the sync direction chooses, plus the item count. A
 * null difference row stands for actions with no object: its title is "No object" and its image is
 * null.
 */
using System.Collections.Generic;
using System.Drawing;
using ZalriLio.Compare.CommonUI.Shared.Model;
using ZalriLio.SqlServer.SharedGUI.Model.ObjectTypes;
using ZalriLio.SqlServer.SharedGUI.Model.Syncronization;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard.Summaries
{
    internal sealed class ObjectSummaryGroup : SummaryGroup
    {
        private readonly IDifferenceRow m_Difference;
        private readonly SynchronizationDirection m_Direction;

        public ObjectSummaryGroup(IDifferenceRow dbObject, SynchronizationDirection direction, IEnumerable<ISyncAction> actions)
        {
            m_Difference = dbObject;
            m_Direction = direction;
            // Copied before the title is built, because GetItemsNumberLabel counts SyncActions.
            SyncActions = new List<ISyncAction>(actions);

            GroupTitle = GetName() + " " + GetItemsNumberLabel();
        }

        public override string GroupTitle { get; }

        public override Image Image
        {
            get
            {
                // The image is looked up from the object's type each time the property is read.
                return m_Difference == null ? null : ObjectTypeDescription.GetDescription(m_Difference).ObjectTypeImage;
            }
        }

        private string GetName()
        {
            if (m_Difference == null)
            {
                return "No object";
            }

            // For AtoB the right-side name is used unless the object is missing on the right, in
            // which case the left name is used. The other direction mirrors this. For example,
            // AtoB with RExists false returns LFullyQualifiedName.
            if (m_Direction == SynchronizationDirection.AtoB)
            {
                if (!m_Difference.RExists)
                {
                    return m_Difference.LFullyQualifiedName;
                }
                return m_Difference.RFullyQualifiedName;
            }
            else
            {
                if (!m_Difference.LExists)
                {
                    return m_Difference.RFullyQualifiedName;
                }
                return m_Difference.LFullyQualifiedName;
            }
        }
    }
}
