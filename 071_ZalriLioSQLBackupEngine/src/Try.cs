/*
 * Wraps a Func<T>, given at construction, in a read-only field.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
    public class Try<T>
    {
        private readonly Func<T> m_Func;

        public Try(Func<T> func)
        {
            m_Func = func;
        }

    }
}
