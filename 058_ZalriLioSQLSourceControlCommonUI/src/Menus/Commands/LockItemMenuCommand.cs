/*
 * A context-menu command that locks one database object. It is shown only when the node is a
 * database object with exactly one object type, IsLockable() accepts that type, locking is
 * installed for the current context, and the object is not already locked. Execution builds the
 * same SocDatabaseObject from the node's database name, schema, name and type, locks it under the
 * node's username, then broadcasts an ObjectLockStateChangedEvent with the collection's object ids
 * so listeners can refresh. It mirrors UnlockItemMenuCommand, with the final lock test inverted.
 */
using System;
using System.Linq;
using ZalriLio.Shared.SQL;
using ObjectType = ZalriLio.DalbeBex.Engine.ObjectType;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Locking;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Databases;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms;
using ZalriLio.SQLSourceControl.Resources.CommonUI;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SqlSourceControl.Engine.ObjectLocking;
using ZalriLio.SqlSourceControl.Engine.ObjectLocking.Lock.Sql;

namespace ZalriLio.SQLSourceControl.CommonUI.Menus.Commands
{
    internal class LockItemMenuCommand: LicenseObeyingMenuCommand
    {
        private readonly IObjectLockingStatusProvider m_ObjectLockingStatusProvider;
        private readonly ILockObjectCommand m_LockObject;
        private readonly IObjectLockedQuery m_IsObjectLocked;
        private readonly IEventAggregator m_EventAggregator;

        public LockItemMenuCommand(
            IObjectLockingStatusProvider objectLockingStatusProvider, 
            ILockObjectCommand lockObject, 
            IObjectLockedQuery isObjectLocked,
            IEventAggregator eventAggregator) : 
            base(UiStrings.RightClickLockText, UiArtwork.Lock)
        {
            if (objectLockingStatusProvider == null) throw new ArgumentNullException("objectLockingStatusProvider");
            if (lockObject == null) throw new ArgumentNullException("lockObject");
            if (isObjectLocked == null) throw new ArgumentNullException("isObjectLocked");
            if (eventAggregator == null) throw new ArgumentNullException("eventAggregator");

            m_ObjectLockingStatusProvider = objectLockingStatusProvider;
            m_LockObject = lockObject;
            m_IsObjectLocked = isObjectLocked;
            m_EventAggregator = eventAggregator;
        }

        public override void Execute(SelectedNode node, IDatabaseObjectCollection databaseObjectCollection)
        {
            // Single throws unless there is exactly one type. Execute relies on IsVisibleFor
            // having already checked the count.
            var type = node.ObjectTypes.Single();
            var databaseObject = new SocDatabaseObject(node.DatabaseId.DatabaseName, node.Schema, node.Name, type);
            // The lock is recorded with the node's username.
            m_LockObject.Execute(databaseObject, node.Username);
            // The event goes out only after Execute returns, so a failed lock sends no
            // notification.
            m_EventAggregator.SendMessage(new ObjectLockStateChangedEvent(databaseObjectCollection.ObjectIds));
        }

        public override bool IsVisibleFor(SelectedNode node)
        {
            // A node that is not a database object, or one with several types, falls through to
            // false.
            if (node.IsDatabaseObject)
            {
                if (node.ObjectTypes.Count() == 1)
                {
                    var type = node.ObjectTypes.Single();
                    // The checks run from cheapest to costliest. The type test needs no lookup,
                    // while the install check and the lock query may consult the database.
                    if (!type.IsLockable()) return false;

                    if (!m_ObjectLockingStatusProvider.IsInstalledForCurrentContext()) return false;

                    var databaseObject = new SocDatabaseObject(node.DatabaseId.DatabaseName, node.Schema, node.Name, type);
                    // Shown only when the object is not locked. UnlockItemMenuCommand shows in the
                    // opposite case, so for the same answer exactly one of the two items appears.
                    return !m_IsObjectLocked.Execute(databaseObject);
                }
            }

            return false;
        }

        public override bool IsEnabledForNode(SelectedNode node)
        {
            return true;
        }
    }
}
