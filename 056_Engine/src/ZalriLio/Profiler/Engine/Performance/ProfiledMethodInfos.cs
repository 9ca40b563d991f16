/*
 * Collects raw per-method statistics keyed by method ID. Register files each ProfiledMethodInfo
 * under its MethodID. Each record accumulates hits, total, minimum and maximum durations through
 * Add, and it also carries timestamps, a sequence point and line timings that change only through
 * their setters.
 */
using System.Collections.Generic;

namespace ZalriLio.Profiler.Engine.Performance
{
    public sealed class ProfiledMethodInfos : Dictionary<ulong, ProfiledMethodInfo>
    {
        internal void Register(ProfiledMethodInfo methodInfo)
        {
            // Dictionary.Add throws ArgumentException when the ID is already present, so each
            // method ID can be registered only once.
            Add(methodInfo.MethodID, methodInfo);
        }
    }

    public sealed class ProfiledMethodInfo
    {
        private ulong methodID;
        private int hits;
        private ulong totalTime;
        private LineTimings lineTimings;
        /// <summary>
        /// A minimum of zero counts as not yet set; see Add.
        /// </summary>
        private ulong minimumTime;
        private ulong maximumTime;
        private ulong childTime;
        /// <summary>
        /// Add never touches this field, LastLineTime or LastSequencePoint; they change only
        /// through their setters.
        /// </summary>
        private ulong enterTime;
        private ulong lastLineTime;
        private int lastSequencePoint;

        public ulong MethodID
        {
            get { return methodID; }
            set { methodID = value; }
        }

        public int Hits
        {
            get { return hits; }
            set { hits = value; }
        }

        public ulong TotalTime
        {
            get { return totalTime; }
            set { totalTime = value; }
        }

        public ulong MaximumTime
        {
            get { return maximumTime; }
            set { maximumTime = value; }
        }

        public ulong MinimumTime
        {
            get { return minimumTime; }
            set { minimumTime = value; }
        }

        public ulong ChildTime
        {
            get { return childTime; }
            set { childTime = value; }
        }

        public ulong EnterTime
        {
            get { return enterTime; }
            set { enterTime = value; }
        }

        public ulong LastLineTime
        {
            get { return lastLineTime; }
            set { lastLineTime = value; }
        }

        public int LastSequencePoint
        {
            get { return lastSequencePoint; }
            set { lastSequencePoint = value; }
        }

        public LineTimings LineTimings
        {
            get { return lineTimings; }
            set { lineTimings = value; }
        }

        /// <summary>
        /// Records one call. For example, durations 5, then 3, then 8 leave hits at 3, the total at
        /// 16, the maximum at 8 and the minimum at 3.
        /// </summary>
        public void Add(ulong duration)
        {
            hits++;
            totalTime += duration;

            if (duration > maximumTime)
                maximumTime = duration;

            // The zero test lets the first duration set the minimum even though the field starts
            // at zero.
            if (duration < minimumTime || minimumTime == 0)
                minimumTime = duration;
        }
    }
}
