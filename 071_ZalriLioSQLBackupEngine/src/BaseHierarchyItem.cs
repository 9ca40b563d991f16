/*
 * Base for nodes of a parent-linked tree that report jobs and activity history and persist to XML.
 * A change is raised first on the item itself. RouteEventUpwards then calls
 * ReceiveEventFromDescendant on that item and on each ancestor in turn, mapping the event kind to
 * a Descendant or job event. Disposal runs its cleanup at most once, and Disposing is raised
 * before DisposeManagedResources.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SQLBackup.Engine.Jobs;

namespace ZalriLio.SQLBackup.Engine
{
    public abstract class BaseHierarchyItem : IPersistable, IDisposable, IJobInformationProvider
    {
        #region Protected Types

        /// <summary>
        /// The base ReceiveEventFromDescendant reacts only to ChildrenChanged,
        /// JobInformationChanged, JobInformationDifferent, DatabaseStatusChanged and ItemChanged.
        /// Other kinds travel up the chain with no effect unless an override handles them.
        /// </summary>
        protected enum HierarchyItemEventType
        {
            Unknown,
            ActivityHistoryChanged,
            ChildrenChanged,
            ConnectionStateChanged,
            JobInformationChanged,
            DatabaseStatusChanged,
            ConnectionCountChanged,
            ServerInformationChanged,
            ServerUpdated,
            ItemChanged,
            JobInformationDifferent,
        }
        #endregion

        #region Private Data Members

        /// <summary>
        /// Null marks a root, and Level, AncestralTab, IsAncestorOf and RouteEventUpwards stop
        /// walking when they reach it.
        /// </summary>
        private BaseHierarchyItem m_parent = null;
        /// <summary>
        /// Set only after a completed Dispose(bool), so later calls do nothing.
        /// </summary>
        private bool m_Disposed;

        #endregion

        #region Public Constructors, Methods, Operators

        protected BaseHierarchyItem()
        {}

        public abstract IList<Job> GetJobInformation();
        public abstract Guid GetActivityHistory(DateTime startTime, DateTime endTime, ProcessDataDelegate callback);
        public abstract void SaveXml(XmlPersistTarget target);
        public abstract void LoadXml(XmlPersistSource source);

        public virtual BaseHierarchyItem Parent
        {
            get { return m_parent; }
            set { m_parent = value; }
        }

        /// <summary>
        /// The walk starts at Parent, so an item never returns itself even if it is a
        /// TabHierarchyItem. The result is null when no ancestor is one.
        /// </summary>
        public TabHierarchyItem AncestralTab
        {
            get
            {
                var item = Parent;
                while (item != null && !(item is TabHierarchyItem))
                    item = item.Parent;
                return item as TabHierarchyItem;
            }
        }
        /// <summary>
        /// Counts steps to the root: a root is 0, its child 1 and a grandchild 2. The value is
        /// recomputed recursively on every read.
        /// </summary>
        public virtual int Level
        {
            get
            {
                if (Parent == null)
                    return 0;
                return Parent.Level + 1;
            }
        }

        public event EventHandler JobInformationChanged;
        public event EventHandler Disposing;
        public event EventHandler ChildrenChanged;
        public event EventHandler DescendantChildrenChanged;
        public event EventHandler JobInformationDifferent;
        public event EventHandler DescendantDatabaseStatusChanged;
        public event EventHandler ItemChanged;
        public event EventHandler DescendantItemChanged;

        /// <summary>
        /// The walk begins at item's parent, so IsAncestorOf(this) and IsAncestorOf(null) are both
        /// false.
        /// </summary>
        public bool IsAncestorOf(BaseHierarchyItem item)
        {
            if (item == null)
                return false;
            var parent = item.Parent;
            while (parent != null && parent != this)
                parent = parent.Parent;
            return parent == this;
        }
        #endregion

        #region Protected Methods

        protected virtual void FireJobInformationChanged()
        {
            // Local handlers run first; RouteEventUpwards then delivers the event to the ancestors,
            // so JobInformationChanged reaches this item's own handlers once.
            if (JobInformationChanged != null)
                JobInformationChanged(this, EventArgs.Empty);
            RouteEventUpwards(this, HierarchyItemEventType.JobInformationChanged, EventArgs.Empty);
        }

        protected virtual void FireJobInformationDifferent()
        {
            // Same delivery as above: JobInformationDifferent handlers on this item run
            // once for one change.
            if (JobInformationDifferent != null)
                JobInformationDifferent(this, EventArgs.Empty);
            RouteEventUpwards(this, HierarchyItemEventType.JobInformationDifferent, EventArgs.Empty);
        }

        /// <summary>
        /// Unlike the job events, DescendantItemChanged also fires on this item for its own change,
        /// because routing starts with this item and the ItemChanged branch has no sender check.
        /// </summary>
        protected virtual void FireItemChanged()
        {
            if (ItemChanged != null)
                ItemChanged(this, EventArgs.Empty);
            RouteEventUpwards(this, HierarchyItemEventType.ItemChanged, EventArgs.Empty);
        }

        /// <summary>
        /// Being internal, this can be called from anywhere in the assembly. As with ItemChanged,
        /// this item's own DescendantChildrenChanged fires as well.
        /// </summary>
        internal virtual void FireChildrenChanged()
        {
            if (ChildrenChanged != null)
                ChildrenChanged(this, EventArgs.Empty);
            RouteEventUpwards(this, HierarchyItemEventType.ChildrenChanged, EventArgs.Empty);
        }

        /// <summary>
        /// The sender stays the originating item at every level, and the recursion depth is the
        /// sender's Level plus one.
        /// </summary>
        protected void RouteEventUpwards(
          object sender,
          HierarchyItemEventType eventType,
          EventArgs eventArgs)
        {
            ReceiveEventFromDescendant(sender, eventType, eventArgs);

            var currentItem = Parent;
            if(currentItem != null)
                currentItem.RouteEventUpwards(sender, eventType, eventArgs);
        }

        /// <summary>
        /// Descendant events pass the original sender, not this item, so an ancestor's handler sees
        /// which item changed.
        /// </summary>
        protected virtual void ReceiveEventFromDescendant(
          object sender,
          HierarchyItemEventType eventType,
          EventArgs eventArgs)
        {
            if (eventType == HierarchyItemEventType.ChildrenChanged)
            {
                if (DescendantChildrenChanged != null)
                    DescendantChildrenChanged(sender, eventArgs);
                return;
            }

            if (eventType == HierarchyItemEventType.JobInformationChanged)
            {
                if (JobInformationChanged != null && sender != this)
                    JobInformationChanged(sender, eventArgs);
                return;
            }

            if (eventType == HierarchyItemEventType.JobInformationDifferent)
            {
                if (JobInformationDifferent != null && sender != this)
                    JobInformationDifferent(sender, eventArgs);
                return;
            }

            if (eventType == HierarchyItemEventType.DatabaseStatusChanged)
            {
                if (DescendantDatabaseStatusChanged != null)
                    DescendantDatabaseStatusChanged(sender, eventArgs);
                return;
            }

            if (eventType == HierarchyItemEventType.ItemChanged)
            {
                if (DescendantItemChanged != null)
                    DescendantItemChanged(sender, eventArgs);
            }
        }
        #endregion

        #region IDisposable Implementation
        public void Dispose()
        {
            Dispose(true);
        }

        /// <summary>
        /// When disposing is false, only DisposeUnmanagedResources runs, and neither Disposing nor
        /// DisposeManagedResources is invoked.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_Disposed)
            {
                if (disposing)
                {
                    if(Disposing != null)
                        Disposing(this, EventArgs.Empty);

                    // Dispose managed resources
                    DisposeManagedResources();
                }

                // Free unmanaged resources
                DisposeUnmanagedResources();

                // This is set after the cleanup. If a Disposing handler or DisposeManagedResources
                // throws, the flag stays false and a later Dispose repeats the work.
                m_Disposed = true;
            }
        }

        /// <summary>
        /// Override to clean up your own resources
        /// </summary>
        protected virtual void DisposeManagedResources()
        {}

        private void DisposeUnmanagedResources()
        {}

        #endregion
    }
}
