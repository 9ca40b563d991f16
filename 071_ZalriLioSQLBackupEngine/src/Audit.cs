/*
 * Provides debug-only tracing hooks and a disposable Timing helper that can sit in a using block.
 * Every Trace overload and both timing steps carry Conditional("DEBUG"), so calls to them
 * disappear from builds where the DEBUG symbol is not defined.
 */
using System;
using System.Diagnostics;

namespace ZalriLio.SQLBackup.Engine
{
    public class Audit
    {
        [Conditional( "DEBUG" )]
        public static void Trace(string text)
        {
        }

        [Conditional("DEBUG")]
        public static void Trace(string format, object arg0)
        {
        }

        [Conditional("DEBUG")]
        public static void Trace(string format, params object[] args)
        {
        }

        public class Timing : IDisposable
        {
            private string m_Description;
            private DateTime m_StartTime;

            public Timing(string description)
            {
            }
            public Timing(string format, params object[] args)
            {
            }

            public void Dispose()
            {
            }
            /// <summary>
            /// Uses "Unspecified task" for a null or empty description, then stamps the local start
            /// time that EndTiming subtracts from DateTime.Now.
            /// </summary>
            [Conditional("DEBUG")]
            private void BeginTiming(string description)
            {
                if (!string.IsNullOrEmpty(description))
                {
                    m_Description = description;
                }
                else
                {
                    m_Description = "Unspecified task";
                }
                
                m_StartTime = DateTime.Now;
            }

            [Conditional("DEBUG")]
            private void EndTiming()
            {
                TimeSpan timeSpan = DateTime.Now - m_StartTime;
            }
        }
    }
}
