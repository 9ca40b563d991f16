/*
 * Defines a server group that carries a time zone and records every live instance in a shared
 * static list. Construction adds the instance to the list and disposal removes it, all under a
 * lock on the list. The zone is persisted as its system Id and restored by matching that Id
 * against the system zones, falling back to UTC.
 */
namespace ZalriLio.SQLBackup.Engine
{
    using System;
    using System.Collections.Generic;

    public class TabHierarchyItem : ServerGroup
    {
        /// <summary>
        /// Every instance stays in this list until DisposeManagedResources runs.
        /// </summary>
        private static readonly List<TabHierarchyItem> m_AllTabs = new List<TabHierarchyItem>();
        private TimeZoneInfo m_TimeZone;

        public TabHierarchyItem()
        {
            this.m_TimeZone = TimeZoneInfo.Utc;
            lock (m_AllTabs)
            {
                m_AllTabs.Add(this);
            }
        }

        public TabHierarchyItem(string name, TimeZoneInfo timeZone) : base(name)
        {
            this.m_TimeZone = timeZone;
            lock (m_AllTabs)
            {
                m_AllTabs.Add(this);
            }
        }

        /// <summary>
        /// Returns a copy taken under the lock, so callers can iterate it while tabs are created or
        /// disposed.
        /// </summary>
        public static IList<TabHierarchyItem> AllTabs
        {
            get
            {
                List<TabHierarchyItem> list = new List<TabHierarchyItem>();
                lock (m_AllTabs)
                {
                    list.AddRange(m_AllTabs);
                }
                return list;
            }
        }

        public TimeZoneInfo TimeZone
        {
            get
            {
                return this.m_TimeZone;
            }
            set
            {
                this.m_TimeZone = value;
                this.FireItemChanged();
            }
        }

        public override void SaveXml(XmlPersistTarget target)
        {
            target["Name"] = Name;
            target["Type"] = "TabHierarchyItem";
            target["TimeZoneID"] = m_TimeZone.Id;
            foreach (BaseHierarchyItem hierarchyItem in Children)
            {
                target.SaveChild(hierarchyItem);
            }
        }

        /// <summary>
        /// A missing, empty or unmatched TimeZoneID leaves the zone as UTC.
        /// </summary>
        public override void LoadXml(XmlPersistSource source)
        {
            base.LoadXml(source);
            m_TimeZone = TimeZoneInfo.Utc;
            if (!string.IsNullOrEmpty(source["TimeZoneID"]))
            {
                foreach (TimeZoneInfo timeZone in TimeZoneInfo.GetSystemTimeZones())
                {
                    if (timeZone.Id == source["TimeZoneID"])
                    {
                        m_TimeZone = timeZone;
                        break;
                    }
                }
            }
        }

        protected override void DisposeManagedResources()
        {
            lock (m_AllTabs)
            {
                if (m_AllTabs.Contains(this))
                {
                    m_AllTabs.Remove(this);
                }
            }
        }
    }
}
