/*
 * Backs the object locking tab: it reports whether locking is installed, opens a query window with
 * the server setup script, lists the locks on a database and removes chosen locks. Listing returns
 * an empty result without querying when locking is not installed. Unlocking runs the unlock
 * command once per object, then sends a single ObjectLockStateChangedEvent for the whole batch so
 * object explorer icons can be redrawn. The async variants only move the synchronous methods onto
 * the thread pool with Task.Run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ZalriLio.Shared.SQL;
using ObjectType = ZalriLio.DalbeBex.Engine.ObjectType;
using ZalriLio.SQLSourceControl.CommonUI.Events;
using ZalriLio.SQLSourceControl.CommonUI.Menus;
using ZalriLio.SQLSourceControl.CommonUI.Ssms;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Locking;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Locking;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms;
using ZalriLio.SQLSourceControl.UI.Services;
using ZalriLio.SqlSourceControl.Engine.ObjectLocking.Lock.Sql;
using ZalriLio.SqlSourceControl.Engine.ObjectLocking.Model;

namespace ZalriLio.SQLSourceControl.CommonUI.Web.Routing.Callbacks
{
    internal class LockingTabCallbacks : ILockingTabCallbacks
    {
        private readonly IQueryWindowOpener m_QueryWindow;
        /// <summary>
        /// Defers opening the install script window so it does not happen inside the calling
        /// request.
        /// </summary>
        private readonly IDelayedInvoker m_DelayedInvoker;
        /// <summary>
        /// Decides whether locking is installed, which gates every lock listing.
        /// </summary>
        private readonly IObjectLockingStatusProvider m_ObjectLockingStatusProvider;
        private readonly IGetLocksQuery m_GetLocksQuery;
        /// <summary>
        /// Despite its name this holds the unlock command, executed once per object in
        /// UnlockObjects.
        /// </summary>
        private readonly IUnlockObjectCommand m_UnlockObjectQuery;
        /// <summary>
        /// Carries the lock-state change message sent after a batch of unlocks.
        /// </summary>
        private readonly IEventAggregator m_EventAggregator;

        /// <summary>
        /// Null checks throw ArgumentNullException carrying the parameter name.
        /// </summary>
        public LockingTabCallbacks(IQueryWindowOpener queryWindow,
            IDelayedInvoker delayedInvoker, IObjectLockingStatusProvider objectLockingStatusProvider,
            IGetLocksQuery getLocksQuery, IUnlockObjectCommand unlockObjectQuery, IEventAggregator eventAggregator)
        {
            if (queryWindow == null)
                throw new ArgumentNullException("queryWindow");
            if (delayedInvoker == null)
                throw new ArgumentNullException("delayedInvoker");
            if (objectLockingStatusProvider == null)
                throw new ArgumentNullException("objectLockingStatusProvider");
            if (unlockObjectQuery == null)
                throw new ArgumentNullException("unlockObjectQuery");
            if (getLocksQuery == null)
                throw new ArgumentNullException("getLocksQuery");

            m_QueryWindow = queryWindow;
            m_DelayedInvoker = delayedInvoker;
            m_ObjectLockingStatusProvider = objectLockingStatusProvider;
            m_GetLocksQuery = getLocksQuery;
            m_UnlockObjectQuery = unlockObjectQuery;
            m_EventAggregator = eventAggregator;
        }

        /// <summary>
        /// Asks the provider on each call rather than storing an answer here. GetLockedObjects
        /// calls this on every listing.
        /// </summary>
        public bool IsInstalled()
        {
            return m_ObjectLockingStatusProvider.IsInstalledForCurrentContext();
        }
        
        /// <summary>
        /// Queues a query window prefilled with the setup script; nothing here executes it, so the
        /// user reviews and runs it. The script creates a dedicated database with snapshot
        /// isolation and a SQLSourceControl schema. It adds a server-wide DDL trigger that raises
        /// an error and rolls back a change to an object locked by a different login. It also
        /// creates a LockedObjects table keyed by database, schema and object name, plus procedures
        /// and functions to lock, unlock, list and test locks.
        /// </summary>
        public void OpenInstallScript()
        {
            // The script drops and recreates LockedObjects, so running it again clears every
            // existing lock. For column, index, trigger and statistics events, the trigger checks
            // the parent object's name, so such changes are blocked by a lock on their table.
            // LockObject refuses to lock those four types directly. Locking an object you already
            // hold is a silent no-op, and UnlockObject only deletes an existing row.
            m_DelayedInvoker.BeginInvoke(new Action(() => m_QueryWindow.OpenQueryWindow
                (@"-- This script sets up object locking on the server. After you run it, you can lock and unlock objects in all databases on the server.
-- Before you run the script, close any other query windows that use the ZalriLio database.
-- Object locking should only be used for your development environments, and not your production server.
-- For more information about object locking, including a summary of what this script does, see https://docs.example/object-locking

--//////////////////////////////////////
USE master

IF DB_ID(N'ZalriLio') IS NULL
    CREATE DATABASE ZalriLio

ALTER DATABASE ZalriLio SET RECOVERY SIMPLE
ALTER DATABASE ZalriLio SET ALLOW_SNAPSHOT_ISOLATION ON
ALTER DATABASE ZalriLio SET READ_COMMITTED_SNAPSHOT ON
GO

USE [ZalriLio]

--//////////////////////////////////////
--// SQLSourceControl Schema
--//////////////////////////////////////
IF (SCHEMA_ID('SQLSourceControl') IS NULL)
    EXEC sp_executesql N'CREATE SCHEMA [SQLSourceControl] AUTHORIZATION [dbo]'
GO


--//////////////////////////////////////
--// DDL Trigger
--//////////////////////////////////////
IF EXISTS (SELECT 1 FROM sys.server_triggers WHERE name = 'RG_SQLSourceControl_DDLTrigger')
    DROP TRIGGER RG_SQLSourceControl_DDLTrigger ON ALL SERVER
GO

CREATE TRIGGER [RG_SQLSourceControl_DDLTrigger]
    ON ALL SERVER
    WITH EXECUTE AS SELF
    FOR DDL_DATABASE_LEVEL_EVENTS
AS
    SET NOCOUNT ON
	SET ANSI_PADDING ON

    DECLARE @event_type NVARCHAR(MAX)
    SET @event_type = EVENTDATA().value('(/EVENT_INSTANCE/EventType)[1]', 'NVARCHAR(MAX)')

    DECLARE @db_name NVARCHAR(MAX)
    SET @db_name = EVENTDATA().value('(/EVENT_INSTANCE/DatabaseName)[1]', 'NVARCHAR(MAX)')

    DECLARE @schema_name NVARCHAR(MAX)
    SET @schema_name = EVENTDATA().value('(/EVENT_INSTANCE/SchemaName)[1]', 'NVARCHAR(MAX)')

	DECLARE @object_type NVARCHAR(MAX)
    SET @object_type = upper(EVENTDATA().value('(/EVENT_INSTANCE/ObjectType)[1]', 'NVARCHAR(MAX)'))

    DECLARE @lockable_object_name NVARCHAR(MAX)
	IF @object_type='COLUMN' OR @object_type='INDEX' OR @object_type='TRIGGER' OR @object_type='STATISTICS'
		SET @lockable_object_name = EVENTDATA().value('(/EVENT_INSTANCE/TargetObjectName)[1]', 'NVARCHAR(MAX)')
	ELSE
		SET @lockable_object_name = EVENTDATA().value('(/EVENT_INSTANCE/ObjectName)[1]', 'NVARCHAR(MAX)')

    DECLARE @login_name NVARCHAR(MAX)
    SET @login_name = EVENTDATA().value('(/EVENT_INSTANCE/LoginName)[1]', 'NVARCHAR(MAX)')

    IF OBJECT_ID('[ZalriLio].[SQLSourceControl].[LockedObjects]') IS NOT NULL
    BEGIN
        IF EXISTS (SELECT 1
                   FROM [ZalriLio].[SQLSourceControl].[LockedObjects] AS LO
                   WHERE LO.[db_name] = @db_name
                          AND LO.[schema_name] = @schema_name
                          AND LO.[object_name] = @lockable_object_name
                          AND LO.[login_name] != @login_name)
            BEGIN
                DECLARE @locker NVARCHAR(MAX)
                DECLARE @reason NVARCHAR(MAX)

                SELECT @locker = [login_name]
                FROM [ZalriLio].[SQLSourceControl].[LockedObjects] AS LO
                WHERE LO.[db_name] = @db_name
                        AND LO.[schema_name] = @schema_name
                        AND LO.[object_name] = @lockable_object_name

                DECLARE @NewLine AS CHAR(2) = CHAR(13) + CHAR(10)
                DECLARE @message NVARCHAR(MAX)

                SET @message = @NewLine
                                + 'SQL Source Control' + @NewLine
                                + @NewLine
                                + 'The object [' + @db_name + '].[' + @schema_name + '].[' + @lockable_object_name  + '] is locked by ' + @locker + @NewLine
                                + @NewLine
                                + 'To unlock the object, in SQL Source Control, go to the Object Locking tab.' + @NewLine
                                + @NewLine
                                + 'For more information, see https://docs.example/object-locking' + @NewLine
                RAISERROR (@message, 16, 1)
                ROLLBACK
            END
    END
GO


--//////////////////////////////////////
--// Locked Objects Table
--//////////////////////////////////////
IF OBJECT_ID('[SQLSourceControl].[LockedObjects]') IS NOT NULL
    DROP TABLE [SQLSourceControl].[LockedObjects]
GO

CREATE TABLE [SQLSourceControl].[LockedObjects]
(
    [db_name] [NVARCHAR](128) NOT NULL,
    [schema_name] [NVARCHAR](128) NOT NULL,
    [object_name] [NVARCHAR](128) NOT NULL,
    [object_type] [NVARCHAR](128) NOT NULL,
    [login_name] [NVARCHAR](MAX) NOT NULL,
    [time_locked] [DATETIMEOFFSET] NOT NULL
)
GO

ALTER TABLE [SQLSourceControl].[LockedObjects] ADD CONSTRAINT [PK_LockedObjects] PRIMARY KEY CLUSTERED
(
    [db_name] ASC,
    [schema_name] ASC,
    [object_name] ASC
)
GO

--//////////////////////////////////////
--// LockObject Stored Procedure
--//////////////////////////////////////
IF OBJECT_ID('[SQLSourceControl].[LockObject]') IS NOT NULL
    DROP PROCEDURE [SQLSourceControl].[LockObject]
GO

CREATE PROCEDURE [SQLSourceControl].[LockObject]
    @db_name AS NVARCHAR(128),
    @schema_name AS NVARCHAR(128),
    @object_name AS NVARCHAR(128),
    @object_type AS NVARCHAR(128),
    @login_name AS NVARCHAR(MAX) = NULL
AS
    IF @login_name IS NULL
        SET @login_name = SUSER_SNAME()

    IF upper(@object_type)='COLUMN' OR upper(@object_type)='INDEX' OR upper(@object_type)='TRIGGER' OR upper(@object_type)='STATISTICS'
       BEGIN
            DECLARE @object_type_message NVARCHAR(MAX)
            SET @object_type_message = 'Cannot lock the object [' + @db_name + '].[' + @schema_name + '].[' + @object_name + '] '
                            + 'locking objects of type ' + @object_type + ' is not supported.'
            RAISERROR (@object_type_message, 16, 1)
            RETURN
       END

    IF EXISTS (SELECT 1 FROM [SQLSourceControl].[LockedObjects] AS LO
               WHERE LO.[db_name] = @db_name
               AND LO.[schema_name] = @schema_name
               AND LO.[object_name] = @object_name)
        BEGIN
            DECLARE @existing_locker NVARCHAR(MAX)
            SELECT @existing_locker = [login_name]
            FROM [SQLSourceControl].[LockedObjects] AS LO
            WHERE LO.[db_name] = @db_name
            AND LO.[schema_name] = @schema_name
            AND LO.[object_name] = @object_name

            IF @existing_locker != @login_name
                BEGIN
                    DECLARE @already_locked_message NVARCHAR(MAX)
                    SET @already_locked_message = 'Cannot lock the object [' + @db_name + '].[' + @schema_name + '].[' + @object_name + '] '
                                    + 'as it is already locked by ''' + @existing_locker
                    RAISERROR (@already_locked_message, 16, 1)
                END
        END
    ELSE
        BEGIN
            INSERT [SQLSourceControl].[LockedObjects]
                   ([db_name], [schema_name], [object_name], [object_type], [login_name], [time_locked])
            VALUES (@db_name, @schema_name, @object_name, @object_type, @login_name, SYSDATETIMEOFFSET())
        END
GO


--//////////////////////////////////////
--// UnlockObject Stored Procedure
--//////////////////////////////////////
IF OBJECT_ID('[SQLSourceControl].[UnlockObject]') IS NOT NULL
    DROP PROCEDURE [SQLSourceControl].[UnlockObject]
GO

CREATE PROCEDURE [SQLSourceControl].[UnlockObject]
    @db_name AS NVARCHAR(128),
    @schema_name AS NVARCHAR(128),
    @object_name AS NVARCHAR(128)
AS
    IF EXISTS (SELECT 1 FROM [SQLSourceControl].[LockedObjects] AS LO
               WHERE LO.[db_name] = @db_name
               AND LO.[schema_name] = @schema_name
               AND LO.[object_name] = @object_name)
        BEGIN
            DELETE FROM [SQLSourceControl].[LockedObjects]
            WHERE [db_name] = @db_name
            AND [schema_name] = @schema_name
            AND [object_name] = @object_name
        END
GO


--//////////////////////////////////////
--// GetLockedObjects Function
--//////////////////////////////////////
IF OBJECT_ID('[SQLSourceControl].[GetLockedObjects]') IS NOT NULL
    DROP FUNCTION [SQLSourceControl].[GetLockedObjects]
GO

CREATE FUNCTION [SQLSourceControl].[GetLockedObjects] ()
RETURNS TABLE
AS
RETURN
    (
        SELECT [db_name], [schema_name], [object_name], [object_type], [login_name], [time_locked]
        FROM [SQLSourceControl].[LockedObjects]
    )
GO


--//////////////////////////////////////
--// IsObjectLocked Function
--//////////////////////////////////////
IF OBJECT_ID('[SQLSourceControl].[IsObjectLocked]') IS NOT NULL
    DROP FUNCTION [SQLSourceControl].[IsObjectLocked]
GO

CREATE FUNCTION [SQLSourceControl].[IsObjectLocked]
    (
      @db_name AS NVARCHAR(128),
      @schema_name AS NVARCHAR(128),
      @object_name AS NVARCHAR(128)
    )
RETURNS BIT
AS
    BEGIN
        IF EXISTS (SELECT 1 FROM [SQLSourceControl].[LockedObjects] AS LO
                   WHERE LO.[db_name] = @db_name
                   AND LO.[schema_name] = @schema_name
                   AND LO.[object_name] = @object_name)
            RETURN 1
        RETURN 0
    END
GO
")), null);
        }

        public IEnumerable<LockedObject> GetLockedObjects(string dbName)
        {
            // When locking is not installed, an empty list is returned and the query is never
            // executed. ToList enumerates the query result once here, so failures surface in this
            // call and callers get a list they can enumerate repeatedly.
            return (IsInstalled() ? m_GetLocksQuery.Execute(dbName) : Enumerable.Empty<LockedObject>()).ToList();
        }

        public Task<IEnumerable<LockedObject>> GetLockedObjectsAsync(string dbName, CancellationToken cancellationToken)
        {
            // Task.Run only checks the token before the work starts. The token is not passed into
            // GetLockedObjects, so cancelling cannot stop a query that is already running.
            return Task.Run(() => GetLockedObjects(dbName), cancellationToken);
        }

        public void UnlockObjects(ICollection<LockedObject> lockedObjects)
        {
            // Objects are unlocked one at a time in collection order. An exception from one unlock
            // ends the loop, which leaves the remaining objects locked and skips the refresh
            // event.
            foreach (var objectLock in lockedObjects)
            {
                m_UnlockObjectQuery.Execute(objectLock.ToDatabaseObject());
            }
            // The event is sent once, after the loop, and lists every object that was passed in.
            RefreshObjectExplorerIcons(lockedObjects);
        }

        public Task<bool> UnlockObjectsAsync(ICollection<LockedObject> lockedObjects)
        {
            // The task yields true whenever it completes, and a failure surfaces as a faulted task
            // rather than false. No cancellation token is accepted, so a started batch runs to its
            // end.
            return Task.Run(() =>
            {
                UnlockObjects(lockedObjects);
                return true;
            });
        }

        private void RefreshObjectExplorerIcons(IEnumerable<LockedObject> lockedObjects)
        {
            // Each lock's object type text is parsed back into ObjectType to build the id. Select
            // is deferred, so that parsing happens when the sequence is enumerated, not on this
            // line.
            IEnumerable<DatabaseObjectId> unlockedObjects = lockedObjects.Select(
                lockedObject => new DatabaseObjectId(lockedObject.ObjectName,
                    lockedObject.SchemaName, ParseStringToObjectType(lockedObject.ObjectType)));

            // Sent on whichever thread called UnlockObjects, which for UnlockObjectsAsync is a
            // thread-pool thread.
            m_EventAggregator.SendMessage(new ObjectLockStateChangedEvent(unlockedObjects));
        }

        /// <summary>
        /// Enum.Parse without an ignoreCase argument is case-sensitive, so the type text stored
        /// with a lock must match a member name exactly. A string that names no member throws
        /// ArgumentException. Numeric strings and comma-separated member names are also accepted.
        /// </summary>
        private static ObjectType ParseStringToObjectType(string objectType)
        {
            return (ObjectType) Enum.Parse(typeof (ObjectType), objectType);
        }
    }
}
