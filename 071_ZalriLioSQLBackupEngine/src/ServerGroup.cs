using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// A named instance, machine name element of the server tree
    /// </summary>
    public class ServerGroup : BaseHierarchyItem
    {
        DatabaseStatusChangedEventHandler m_DescendantDatabaseStatusChangedEventHandler;
        /// <summary>
        /// The root is recognised only by this fixed name, so any group loaded or renamed to it
        /// counts as root. DisplayName shows a readable label in its place.
        /// </summary>
        private static readonly string RootGroupName = "9268D399-5F97-438f-A815-DA326F2CF787";

        private string m_name;
        private List<BaseHierarchyItem> m_serverList = new List<BaseHierarchyItem>();


        /// <summary>
        /// The name stays null until LoadXml or the Name setter assigns it.
        /// </summary>
        public ServerGroup()
        {
            // xml constructor
            Construct();
        }


        public ServerGroup(string name)
        {
            Construct();
            // An empty name is rejected here, but the Name setter and LoadXml do no such check.
            if (string.IsNullOrEmpty(name))
            {
                throw new ArgumentNullException("name");
            }
            m_name = name;

        }

        public IServerFactory ServerFactory
        {
            get;
            set;
        }

        /// <summary>
        /// This exposes the live list. Adding to it directly skips the Parent assignment and the
        /// children-changed notification.
        /// </summary>
        public List<BaseHierarchyItem> Children
        {
            get { return m_serverList; }
            set { m_serverList = value; }
        }

        public string Name
        {
            get { return m_name; }
            set
            {
                // ItemChanged fires only when the name actually changes.
                if (m_name != value)
                {
                    m_name = value;
                    FireItemChanged();
                }
            }
        }

        // Property which returns true if this is the static, non-configurable root group
        public bool IsRootGroup
        {
            get { return m_name == RootGroupName; }
        }

        /// <summary>
        /// Gets the display name. For many servers this is the same as machine name but for named instances
        /// it is machinename\instance. For the root group it is a special string.
        /// </summary>
        /// <value>The display name.</value>
        public string DisplayName
        {
            get
            {
                if (IsRootGroup)
                {
                    return "Registered SQL Servers";
                }
                else
                {
                    return m_name;
                }
            }
        }

        // Event raised when the connection to a descendant machine name item drops or raises.
        public event ConnectionStateChangedEvent DescendantConnectionStateChanged;

        // Event fired when a child broadcasts an ActivityHistoryChanged event.
        public event PhysicalHierarchyItemTimeEventHandler DescendantActivityHistoryChanged;

        // event fired when a descendant server sends a ConnectionCountChanged event
        public event EventHandler DescendantConnectionCountChanged;

        // event fired when a descendant server sends a ServerInformationChanged event
        public event EventHandler DescendantServerInformationChanged;


        // event fired when a descendant server sends a  ServerUpdated event
            public event EventHandler DescendantServerUpdated;


        /// <summary>
        /// Creates the root server group.
        /// </summary>
        /// <returns></returns>
        public static ServerGroup CreateRootGroup()
        {
            ServerGroup root = new ServerGroup(RootGroupName);
            return root;
        }

        // Returns an activity history for this server group
        // This covers the union of the activity histories of all its child elements
        public override Guid GetActivityHistory(DateTime startTime, DateTime endTime, ProcessDataDelegate callback)
        {
            // See comment in BaseHierarchyItem.GetActivityHistory
            return Guid.Empty;
        }

        /// <summary>
        /// A group runs no jobs itself: its jobs are those of the servers and groups under it.
        /// </summary>
        public override IList<Job> GetJobInformation()
        {
            List<Job> jobs = new List<Job>();
            foreach (BaseHierarchyItem item in m_serverList)
            {
                IList<Job> itemJobs = item.GetJobInformation();
                if (itemJobs != null)
                {
                    jobs.AddRange(itemJobs);
                }
            }
            return jobs;
        }

        // Callback when a descendant sends an event
        protected override void ReceiveEventFromDescendant(object sender
                                              , HierarchyItemEventType type
                                              , EventArgs eventArgs)
        {
            // Each event is raised to this group's own subscribers and then always passed to the
            // base class, so it keeps travelling up the tree.
            switch (type)
            {
                case HierarchyItemEventType.ActivityHistoryChanged:
                    if (this.DescendantActivityHistoryChanged != null)
                    {
                        // Activity and connection-state events are re-raised with this group as
                        // sender. The count, information and update events pass the original
                        // sender through. Arguments of another type arrive as null.
                        this.DescendantActivityHistoryChanged(this
                                      , eventArgs as PhysicalHierarchyItemTimeEventArgs);
                    }
                    break;
                case HierarchyItemEventType.ConnectionStateChanged:
                    if (this.DescendantConnectionStateChanged != null)
                    {
                        this.DescendantConnectionStateChanged(this
                                      ,eventArgs as ConnectionStateChangedEventArgs);
                    }
                    break;

                case HierarchyItemEventType.JobInformationChanged:
                    lock (this)
                    {
                    }
                    break;

                case HierarchyItemEventType.ConnectionCountChanged:
                    if (this.DescendantConnectionCountChanged != null)
                    {
                        this.DescendantConnectionCountChanged(sender, eventArgs);
                    }
                    break;
                case HierarchyItemEventType.ServerInformationChanged:
                    if (this.DescendantServerInformationChanged != null)
                    {
                        this.DescendantServerInformationChanged(sender, eventArgs);
                    }
                    break;

                case HierarchyItemEventType.ServerUpdated:
                    if (this.DescendantServerUpdated != null)
                    {
                        this.DescendantServerUpdated(sender, eventArgs);
                    }

                    break;
                default:
                    break;
            }
            base.ReceiveEventFromDescendant(sender, type, eventArgs);
        }
        
        
        // Add a server to this grouping. Only legal on non-root groupings.
        public void AddServer(Server s)
        {
            // Debug.Assert only runs in debug builds, so release builds still add to the root
            // group.
            Debug.Assert(!IsRootGroup);


            // The server is listed and parented before its connection starts, so it already sits
            // in the tree when connecting begins.
            m_serverList.Add(s);
            s.Parent = this;

            FireChildrenChanged();

            // initiate an open connection for the new server if it neding it
            if (s.ConnectionState.State == ConnectionStates.NotConnected)
            {
                // Only a closed server is opened. Any other state is left alone.
                s.BeginOpenConnection(true);
            }
        }

        // Add a group to the tree. This is only legal on the root group
        public void AddServerGroup(ServerGroup sg)
        {
            Debug.Assert(IsRootGroup);

            m_serverList.Add(sg);
            sg.Parent = this;

            FireChildrenChanged();
        }
            
        // Remove a server from a group
        public bool RemoveServer(Server s)
        {
            // AddServer does not check for duplicates, and Remove drops only the first match. When
            // nothing is removed, Parent is untouched and no event fires.
            bool removed = m_serverList.Remove (s);
            if (removed)
            {
                s.Parent = null;
                FireChildrenChanged();
            }

            return removed;
        }
        
        // Remove a group from the root group, without removing the group itself
        // or any of its child servers from the registration lists, this allows us
        // to switch the registration appropriately without data loss.
        public bool RemoveServerGroup(ServerGroup s)
        {
            // The removed group is detached but not disposed, so it and its servers stay usable.
            bool removed = m_serverList.Remove (s);
            if (removed)
            {
                s.Parent = null;
                FireChildrenChanged();
            }

            return removed;
        }


        public override string ToString()
        {
            return this.Name;
        }

        /// <summary>
        /// Every child still in the list is disposed with the group. Children removed earlier are
        /// not touched.
        /// </summary>
        protected override void DisposeManagedResources()
        {
            // fire the dispose event to tell server to release resources.
            foreach (BaseHierarchyItem server in m_serverList)
            {
                server.Dispose();
            }
            base.DisposeManagedResources();
        }

        internal override void FireChildrenChanged()
        {
            base.FireChildrenChanged();
        }

        /// <summary>
        /// Constructor code common to all constructors (inctuding xml constructor)
        /// </summary>
        private void Construct()
        {
        }

        /// <summary>
        /// Parent is not written. LoadXml rebuilds it, and the Type strings must match the ones
        /// LoadXml checks.
        /// </summary>
        public override void SaveXml(XmlPersistTarget target)
        {
            target["Name"] = m_name;
            target["Type"] = "ServerGroup";
            foreach (BaseHierarchyItem item in m_serverList)
            {
                target.SaveChild(item);
            }
        }

        public override void LoadXml(XmlPersistSource source)
        {
            // The name is read directly, so no ItemChanged fires and no empty check applies.
            m_name = source["Name"];
            // Children are appended to the existing list, so loading into a non-empty group keeps
            // the old children too.
            foreach (XmlPersistSource childSource in source)
            {
                // A child with a missing or unknown Type is skipped without error.
                if (childSource["Type"] == "ServerGroup")
                {
                    // it is a nested server group
                    ServerGroup child = new ServerGroup();
                    // The factory is passed down before loading. Any group that meets a Server
                    // entry needs ServerFactory set first.
                    child.ServerFactory = this.ServerFactory;
                    child.LoadXml(childSource);
                    m_serverList.Add(child);
                }
                else if (childSource["Type"] == "TabHierarchyItem")
                {
                    // it is a TabHierarchyItem
                    TabHierarchyItem child = new TabHierarchyItem();
                    child.ServerFactory = this.ServerFactory;
                    child.LoadXml(childSource);
                    m_serverList.Add(child);
                }
                else if (childSource["Type"] == "Server")
                {
                    // it is a server
                    Server child = ServerFactory.CreateServer(new ConnectionInformation(string.Empty));
                    // The server starts with an empty connection and takes its real settings from
                    // the XML.
                    child.LoadXml(childSource);
                    m_serverList.Add(child);
                }

            }
            // Update the parent reference. Child.Parent is not serialized to xml (because of having to
            // avoid the loop and the fact that implementing a custom serialize routine is a nightmare).
            // Therefore we need to update it now.
            foreach (BaseHierarchyItem item in m_serverList)
            {
                item.Parent = this;
            }
        }
    }
}
