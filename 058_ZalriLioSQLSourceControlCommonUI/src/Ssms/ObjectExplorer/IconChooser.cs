/*
 * Chooses the icon and tooltip for an Object Explorer node. GetVisualCue routes by node kind.
 * Database nodes get a green linked-database icon with an overlay drawn from the state service.
 * Database objects get an optional lock overlay and then a difference overlay. Nodes that have a
 * connection but no object collection are logged and shown as probably dropped. Anything else
 * keeps its own icon with no tooltip. Lock status comes from two queries built by the query
 * factory, and these run only for live objects when lock icons are enabled.
 */
using System;
using System.Drawing;
using System.Linq;
using ZalriLio.Shared.SQL;
using ObjectType = ZalriLio.DalbeBex.Engine.ObjectType;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Locking;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison.Object;
using ZalriLio.SQLSourceControl.Engine.Model.Databases;
using ZalriLio.SQLSourceControl.Engine.Model.Ssms.ObjectExplorer;
using ZalriLio.SQLSourceControl.Logging;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiArtwork;
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using ZalriLio.SQLSourceControl.UI.Services.Models;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms.ObjectExplorer
{
    /// <summary>
    /// Uses the object explorer state service to chose an icon to supply for a given object explorer node
    /// </summary>
    internal class IconChooser : IIconChooser
    {
        /// <summary>
        /// This artwork is static, so it is loaded once and shared by every IconChooser.
        /// </summary>
        static readonly ILogger s_Logger = LogManager.GetLogger<IconChooser>();
        static readonly Icon s_GreenDatabaseIcon = UiArtwork.GreenDatabase16x16;
        static readonly Icon s_GreenStretchDatabaseIcon = UiArtwork.GreenStretchDatabase16x16;
        static readonly Bitmap s_GreyBlobImage = UiArtwork.GreyBlob16x16;
        static readonly Bitmap s_LockIcon = UiArtwork.LockedObject;

        readonly IObjectExplorerStateService m_ObjectExplorerStateService;
        readonly IQueryFactory m_QueryFactory;
        readonly IUIOptions m_UiOptions;

        public IconChooser(IQueryFactory queryFactory, IObjectExplorerStateService objectExplorerStateService, IUIOptions uiOptions)
        {
            if (queryFactory == null)
                throw new ArgumentNullException("queryFactory");
            if (objectExplorerStateService == null)
                throw new ArgumentNullException("objectExplorerStateService");
            if (uiOptions == null)
                throw new ArgumentNullException("uiOptions");

            m_QueryFactory = queryFactory;
            m_ObjectExplorerStateService = objectExplorerStateService;
            m_UiOptions = uiOptions;
        }

        /// <summary>
        /// The database-node check comes first, so a node that is both a database node and a
        /// database object is handled entirely by CueForDatabaseNode.
        /// </summary>
        public ObjectExplorerNodeVisualCue GetVisualCue(ObjectExplorerNodeDetails oeNodeDetails)
        {
            if (oeNodeDetails.IsDatabaseNode)
                return CueForDatabaseNode(oeNodeDetails);

            if (oeNodeDetails.IsDatabaseObject)
            {
                // The lock is composited onto the base icon before the difference overlay is
                // added, so a locked, changed object shows both marks.
                var baseIcon = IsLocked(oeNodeDetails.DatabaseObjectCollection)
                    ? oeNodeDetails.Icon.GetComposite(s_LockIcon)
                    : oeNodeDetails.Icon;

                return CueForDatabaseObject(m_ObjectExplorerStateService, baseIcon, oeNodeDetails.DatabaseObjectCollection);
            }

            // This is reached only when the node is neither a database node nor an object. A node
            // that can still supply a connection but no object collection gets a warning logged
            // and the probably-dropped overlay and tooltip.
            if (oeNodeDetails.CanGetDatabaseConnection)
            {
                s_Logger.Warn("Unable to get IDatabaseObjectCollection from NodeContext for OE node: {0}", oeNodeDetails.Context);
                return new ObjectExplorerNodeVisualCue(oeNodeDetails.Icon.GetComposite(DifferenceState.ProbablyDrop), UiStrings.ObjectExplorerObjectProbablyDropToolTip);
            }

            return new ObjectExplorerNodeVisualCue(oeNodeDetails.Icon, null);
        }

        bool IsLocked(IDatabaseObjectCollection databaseObjectCollection)
        {
            // Only live object ids can be checked for locks, so folders and other collections
            // never show a lock.
            var liveDatabaseObjectId = databaseObjectCollection as ILiveDatabaseObjectId;
            if (null == liveDatabaseObjectId)
                return false;

            // Both early returns come before any query, so no database round trip happens when
            // lock icons are switched off.
            if (!m_UiOptions.EnableLockIcons)
                return false;

            var connectionString = liveDatabaseObjectId.DatabaseId.ConnectionString;
            var databaseObject = MakeDatabaseObject(liveDatabaseObjectId.DatabaseId.DatabaseName,
                                                    databaseObjectCollection);

            // && short-circuits, so the object-lock query runs only when locking is installed.
            // Nothing here caches the results, so both queries run each time a cue is computed.
            return m_QueryFactory.LockingInstalled(connectionString).Execute() &&
                   m_QueryFactory.ObjectLocked(connectionString).Execute(databaseObject);
        }

        static ObjectExplorerNodeVisualCue CueForDatabaseObject(IObjectExplorerStateService objectExplorerStateService, Icon icon, IDatabaseObjectCollection databaseObjectCollection)
        {
            var state = objectExplorerStateService.GetDifferenceState(databaseObjectCollection);
            // A null state, or one with nothing in it, leaves the icon plain with no tooltip.
            if (state != null && state.HasAnything)
            {
                bool isObject = databaseObjectCollection is ILiveDatabaseObjectId;
                // The type name is produced only for live objects. Folders get an empty string and
                // use the folder tooltips instead.
                string objectTypeString =
                    isObject ? ObjectTypeUtils.GetSingularNameFor(((ILiveDatabaseObjectId) databaseObjectCollection).ObjectId.ObjectType) : "";

                switch (state.State)
                {
                    case DifferenceStateState.Equal:
                        return new ObjectExplorerNodeVisualCue(icon, null);
                    case DifferenceStateState.Loading:
                        return new ObjectExplorerNodeVisualCue(icon.GetComposite(state),
                                                               (isObject ? 
                                                                String.Format(UiStrings.ObjectExplorerObjectLoadingToolTip , objectTypeString) :
                                                                UiStrings.ObjectExplorerFolderLoadingToolTip));
                    case DifferenceStateState.HasDifferences:
                        return new ObjectExplorerNodeVisualCue(icon.GetComposite(state),
                                                               (isObject ?
                                                                String.Format(UiStrings.ObjectExplorerObjectBlueBlobToolTip, objectTypeString) :
                                                                UiStrings.ObjectExplorerFolderBlueBlobToolTip));
                    // Any enum value not handled above throws instead of falling back to a plain
                    // icon.
                    default:
                        throw new NotSupportedException("Unknown DifferenceStateState: " + state.State);
                }
            }
            return new ObjectExplorerNodeVisualCue(icon, null);
        }

        ObjectExplorerNodeVisualCue CueForDatabaseNode(ObjectExplorerNodeDetails oeNodeDetails)
        {
            // Without a connection, the node keeps its own icon and has no tooltip.
            if (!oeNodeDetails.CanGetDatabaseConnection)
            {
                return new ObjectExplorerNodeVisualCue(oeNodeDetails.Icon, null);
            }

            // Databases that are not linked fall through to their own icon with no tooltip.
            if (m_ObjectExplorerStateService.GetIsLinked(oeNodeDetails.DatabaseConnection.DatabaseId))
            {
                // Example: a status that includes Offline leaves a nonzero result after masking,
                // so isStateKnown is false and the node keeps its own icon with the
                // non-normal-state tooltip. A status with none of these five flags masks to 0 and
                // continues.
                bool isStateKnown = ((DatabaseStatus.Offline | DatabaseStatus.Restoring | DatabaseStatus.Recovering | DatabaseStatus.NotRecovered | DatabaseStatus.Suspect) & oeNodeDetails.DatabaseStatus) == 0;
                if (!isStateKnown)
                {
                    return new ObjectExplorerNodeVisualCue(oeNodeDetails.Icon, UiStrings.ObjectExplorerLinkedDatabaseNonNormalStateToolTip);
                }

                // The difference state is fetched only when the node also exposes an object
                // collection. Otherwise it stays null and the node gets the plain green icon with
                // the linked tooltip.
                DifferenceState state = oeNodeDetails.IsDatabaseObject ? m_ObjectExplorerStateService.GetDifferenceState(oeNodeDetails.DatabaseObjectCollection) : null;
                Icon databaseIcon = oeNodeDetails.IsStretchDatabaseNode ? s_GreenStretchDatabaseIcon : s_GreenDatabaseIcon;
                if (state != null && state.HasAnything)
                {
                    switch (state.State)
                    {
                        case DifferenceStateState.Equal:
                            // For a database, Equal still adds a grey blob and the unknown
                            // tooltip, whereas for an object Equal gives the plain icon.
                            return new ObjectExplorerNodeVisualCue(databaseIcon.GetComposite(s_GreyBlobImage), UiStrings.ObjectExplorerLinkedDatabaseUnknownToolTip);
                        case DifferenceStateState.Loading:
                            // The loading overlay comes from the node itself rather than from the
                            // difference state.
                            return new ObjectExplorerNodeVisualCue(databaseIcon.GetComposite(oeNodeDetails.GetOverlay()),
                                                                   UiStrings.ObjectExplorerLinkedDatabaseLoadingToolTip);
                        case DifferenceStateState.HasDifferences:
                            return new ObjectExplorerNodeVisualCue(databaseIcon.GetComposite(state),
                                                                   UiStrings.ObjectExplorerLinkedDatabaseBlueBlobToolTip);
                        default:
                            throw new NotSupportedException("Unknown DifferenceStateState: " + state.State);
                    }
                }

                return new ObjectExplorerNodeVisualCue(databaseIcon,
                                                       UiStrings.ObjectExplorerLinkedDatabaseToolTip);
            }
            return new ObjectExplorerNodeVisualCue(oeNodeDetails.Icon, null);
        }

        /// <summary>
        /// Only the first id in the collection is used. When the collection, its ids or the first
        /// id is missing, the object has a null owner and name and the default ObjectType.
        /// </summary>
        static SocDatabaseObject MakeDatabaseObject(string databaseName, IDatabaseObjectCollection databaseObjectCollection)
        {
            if (databaseObjectCollection != null && databaseObjectCollection.ObjectIds != null)
            {
                var dboid = databaseObjectCollection.ObjectIds.FirstOrDefault();
                if (dboid != null)
                {
                    return new SocDatabaseObject(databaseName, dboid.Owner, dboid.Name, dboid.ObjectType);
                }
            }
            return new SocDatabaseObject(databaseName, null, null, default(ObjectType));
        }
    }
}
