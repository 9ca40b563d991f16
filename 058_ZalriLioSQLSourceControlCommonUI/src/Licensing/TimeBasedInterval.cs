/*
 * Measures elapsed time with Environment.TickCount. ShouldPerformAction is true once more
 * milliseconds than the interval have passed since the last ActionPerformed call.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace ZalriLio.SQLSourceControl.CommonUI.Licensing
{
    internal sealed class TimeBasedInterval : ITimeBasedInterval
    {
        private readonly int m_CheckIntervalInMilliseconds;

        /// <summary>
        /// Starts at zero, so before any ActionPerformed call the check compares against TickCount
        /// itself. With the six-hour default of 21,600,000 ms, that is true once the system has
        /// been up longer than six hours.
        /// </summary>
        private int m_LastCheckPoint = 0;

        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors", Justification = "No constructor is present in the base class")]
        public TimeBasedInterval() : this(TimeSpan.FromHours(6))
        {
        }

        public TimeBasedInterval(TimeSpan interval)
        {
            m_CheckIntervalInMilliseconds = Convert.ToInt32(interval.TotalMilliseconds);
        }

        public bool ShouldPerformAction
        {
            get { return Math.Abs(Environment.TickCount - m_LastCheckPoint) > m_CheckIntervalInMilliseconds; }
        }

        public void ActionPerformed()
        {
            m_LastCheckPoint = Environment.TickCount;
        }
    }
}
