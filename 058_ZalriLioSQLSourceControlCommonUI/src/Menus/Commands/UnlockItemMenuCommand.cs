/*
 * A context-menu command that releases the lock on one database object. It is shown only when the
 * node is a database object with exactly one object type, IsLockable() accepts that type, locking
 * is installed for the current context, and the object is currently locked. Execution rebuilds the
 * same SocDatabaseObject from the node's database name, schema, name and type, and calls the
 * unlock command. Unlike locking, no username is passed. It then broadcasts an
 * ObjectLockStateChangedEvent with the collection's object ids. The visibility logic matches
 * LockItemMenuCommand except for the final test, so for the same lock query result only one of the
 * two items is offered.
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
    internal sealed class UnlockItemMenuCommand: LicenseObeyingMenuCommand
    {
        private readonly IObjectLockingStatusProvider m_ObjectLockingStatusProvider;
        private readonly IUnlockObjectCommand m_UnlockObject;
        private readonly IObjectLockedQuery m_IsObjectLocked;
        private readonly IEventAggregator m_EventAggregator;

        public UnlockItemMenuCommand(
            IObjectLockingStatusProvider objectLockingStatusProvider, 
            IUnlockObjectCommand unlockObject, 
            IObjectLockedQuery isObjectLocked,
            IEventAggregator eventAggregator) : 
            base(UiStrings.RightClickUnlockText, UiArtwork.Unlock)
        {
            if (objectLockingStatusProvider == null) throw new ArgumentNullException("objectLockingStatusProvider");
            if (unlockObject == null) throw new ArgumentNullException("unlockObject");
            if (isObjectLocked == null) throw new ArgumentNullException("isObjectLocked");
            if (eventAggregator == null) throw new ArgumentNullException("eventAggregator");

            m_ObjectLockingStatusProvider = objectLockingStatusProvider;
            m_UnlockObject = unlockObject;
            m_IsObjectLocked = isObjectLocked;
            m_EventAggregator = eventAggregator;
        }

        public override void Execute(SelectedNode node, IDatabaseObjectCollection databaseObjectCollection)
        {
            // Single throws unless exactly one type is present. IsVisibleFor ensures that before
            // the item can be chosen.
            var type = node.ObjectTypes.Single();
            var databaseObject = new SocDatabaseObject(node.DatabaseId.DatabaseName, node.Schema, node.Name, type);
            // Unlock identifies the object only by database, schema, name and type.
            m_UnlockObject.Execute(databaseObject);
            // Listeners are notified only after the unlock call returns, so an exception skips the
            // event.
            m_EventAggregator.SendMessage(new ObjectLockStateChangedEvent(databaseObjectCollection.ObjectIds));
        }

        public override bool IsVisibleFor(SelectedNode node)
        {
            if (node.IsDatabaseObject)
            {
                if (node.ObjectTypes.Count() == 1)
                {
                    var type = node.ObjectTypes.Single();
                    // The type test runs first because it needs no lookup. The install check and
                    // the lock query come after it.
                    if (!type.IsLockable()) return false;

                    if (!m_ObjectLockingStatusProvider.IsInstalledForCurrentContext()) return false;

                    var databaseObject = new SocDatabaseObject(node.DatabaseId.DatabaseName, node.Schema, node.Name, type);
                    // Shown only when the object is locked, which is the exact inverse of the lock
                    // command's final check.
                    return m_IsObjectLocked.Execute(databaseObject);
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
