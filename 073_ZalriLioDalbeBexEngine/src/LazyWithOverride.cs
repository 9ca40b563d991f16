/*
 * Returns an explicitly set value when one exists, and otherwise a value built once, on first use,
 * by the supplied factory.
 */
using System;

namespace ZalriLio.DalbeBex.Engine
{
    public class LazyWithOverride<T>
        where T : class
    {
        private readonly Lazy<T> m_Lazy;
        private T m_Override;

        public LazyWithOverride(Func<T> defaultSetter)
        {
            m_Lazy = new Lazy<T>(defaultSetter);
        }

        public T Value
        {
            get
            {
                var overriddenValue = m_Override;
                // Setting the value to null removes the override, so the lazily built value
                // applies again.
                if (overriddenValue != null)
                    return overriddenValue;

                return m_Lazy.Value;
            }
            set { m_Override = value; }
        }
    }
}
