/*
 * Describes one update request for a Server, optionally limited to a requested start and end. It
 * holds a list of ProcessUpdateDelegate callbacks that can be added, merged from another request,
 * cleared, and run with this request as the argument. Each list operation locks the instance.
 */
namespace ZalriLio.SQLBackup.Engine
{
    using System;
    using System.Collections.Generic;
    using System.Diagnostics;

    internal class UpdateRequest : ServiceRequest
    {
        private readonly List<ProcessUpdateDelegate> m_callbacks = new List<ProcessUpdateDelegate>();
        public static readonly DateTime DefaultEndTime = DateTime.MinValue;
        /// <summary>
        /// The defaults make start later than end, an empty range: start is DateTime.MaxValue and
        /// end is DateTime.MinValue.
        /// </summary>
        public static readonly DateTime DefaultStartTime = DateTime.MaxValue;
        private DateTime m_endTime = DefaultEndTime;
        private DateTime m_reqEnd = DefaultEndTime;
        private DateTime m_reqStart = DefaultStartTime;
        private DateTime m_startTime = DefaultStartTime;
        /// <summary>
        /// Only the ranged constructor sets this, and changing RequestStart or RequestEnd later
        /// does not alter it.
        /// </summary>
        private readonly bool isPartial;
        private readonly Server m_hierarchyItem;
        private bool m_debugCallbacksDone;

        /// <summary>
        /// A null callback is not stored.
        /// </summary>
        internal UpdateRequest(Server s, ProcessUpdateDelegate callback)
        {
            this.m_hierarchyItem = s;
            if (callback != null)
            {
                this.m_callbacks.Add(callback);
            }
        }

        internal UpdateRequest(Server s, DateTime reqStart, DateTime reqEnd, ProcessUpdateDelegate callback) : this(s, callback)
        {
            this.m_reqStart = reqStart;
            this.m_reqEnd = reqEnd;
            this.isPartial = true;
        }

        public void AddCallback(ProcessUpdateDelegate callback)
        {
            lock (this)
            {
                this.m_callbacks.Add(callback);
            }
        }

        /// <summary>
        /// Locks only this instance, not req, while copying req's callbacks.
        /// </summary>
        public void AddCallbacks(UpdateRequest req)
        {
            lock (this)
            {
                this.m_callbacks.AddRange(req.m_callbacks);
            }
        }

        public void ClearCallbacks()
        {
            lock (this)
            {
                this.m_callbacks.Clear();
            }
        }

        /// <summary>
        /// Callbacks run under the lock, and null entries are skipped. A callback that adds or
        /// clears callbacks on this request mid-loop changes the list during foreach, which makes
        /// List throw InvalidOperationException.
        /// </summary>
        public void DoCallbacks()
        {
            lock (this)
            {
                foreach (ProcessUpdateDelegate delegate2 in this.m_callbacks)
                {
                    if (delegate2 != null)
                    {
                        delegate2(this);
                    }
                }
            }
        }

        /// <summary>
        /// Calls to this method take effect only when the DEBUG symbol is defined.
        /// </summary>
        [Conditional("DEBUG")]
        private void DebugCallbacksDone()
        {
            this.m_debugCallbacksDone = true;
        }

        public override BaseHierarchyItem HierarchyItem
        {
            get
            {
                return this.m_hierarchyItem;
            }
        }

        public bool IsPartial
        {
            get
            {
                return this.isPartial;
            }
        }

        public DateTime RequestEnd
        {
            get
            {
                return this.m_reqEnd;
            }
            set
            {
                this.m_reqEnd = value;
            }
        }

        public DateTime RequestStart
        {
            get
            {
                return this.m_reqStart;
            }
            set
            {
                this.m_reqStart = value;
            }
        }

        public DateTime StartTime
        {
            get
            {
                return this.m_startTime;
            }
            set
            {
                this.m_startTime = value;
            }
        }

        public DateTime EndTime
        {
            get
            {
                return this.m_endTime;
            }
            set
            {
                this.m_endTime = value;
            }
        }
    }
}
