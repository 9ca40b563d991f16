/*
 * Event arguments carrying one read-only value of any type, fixed when the instance is
 * constructed.
 */
using System;

namespace ZalriLio.Shared.Controls.Events
{
    public class EventArg<T> : EventArgs
    {
        private readonly T m_Value;

        public EventArg(T value)
        {
            m_Value = value;
        }

        public T Value
        {
            get { return m_Value; }
        }
    }
}
