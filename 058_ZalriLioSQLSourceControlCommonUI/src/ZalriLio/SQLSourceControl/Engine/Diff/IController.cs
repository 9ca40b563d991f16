using System;
using System.Collections.Generic;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Comparison.ThreeDatabase.Workspace;
using ZalriLio.SQLSourceControl.Engine.Interfaces.CrossCutting.Task;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms;
using ZalriLio.SQLSourceControl.Engine.Utils.Task;

namespace ZalriLio.SQLSourceControl.Engine.Diff
{
    /// <summary>
    /// The engine side of the add-in's view: the linked and bound databases, linking and
    /// unlinking, and the remembered commit messages (written from the callers: the view
    /// controller, the database view controller and the dialog launcher).
    /// </summary>
    public interface IController
    {
        IEngineOptions EngineOptions { get; }

        bool TryGetLinkedDatabase(DatabaseId databaseId, out IMigrationsLinkedDatabaseDetails linkedDatabase);

        bool TryGetBoundDatabase(IDatabaseConnection databaseConnection, out IBoundDatabase boundDatabase);

        /// <summary>
        /// Marks the database as in use by the user.
        /// </summary>
        void NotifyInteractedWith(IDatabaseConnection databaseConnection);

        /// <summary>
        /// Each stage of linking is reported through linkingCompleteCallback; progress goes to
        /// status on a 0-100 scale.
        /// </summary>
        void LinkDatabase(IDatabaseLinkingDetails databaseLinkingDetails,
                          Action<DatabaseLinkStateChange> linkingCompleteCallback,
                          ICancellableOperationStatus status);

        ICancellableOperation UnlinkDatabaseAsync(DatabaseId databaseId);

        IEnumerable<string> GetCommitMessagesForLocation(ISrcCLocation location);

        void RememberCommitMessage(ISrcCLocation location, string commitMessage);
    }
}
