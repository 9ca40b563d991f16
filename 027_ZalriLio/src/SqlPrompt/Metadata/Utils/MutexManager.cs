/*
 * Hands out named operating-system mutexes through one shared instance, creating or opening each
 * name once and caching the result for later callers. Creation is retried briefly before it fails
 * with MutexManagerException, and release ignores the errors the runtime raises for a mutex that
 * is not owned or was abandoned.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Threading;

using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SqlPrompt.Metadata.Utils
{
    [Serializable]
    public class MutexManagerException : SqlPromptEngineException, ISerializable
    {
        internal MutexManagerException() { }

        internal MutexManagerException(string message) : base(message) { }

        internal MutexManagerException(string message, Exception innerException) : base(message, innerException) { }

        internal MutexManagerException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    }

    public class MutexManager
    {
        private static readonly object s_Lock = new object();

        /// <summary>
        /// Hex hash of the local application data folder path, added to the end of every mutex name
        /// passed to the system.
        /// </summary>
        private static readonly string MutexSuffix =
            Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).GetHashCode().ToString("X");

        private static MutexManager s_Instance;

        /// <summary>
        /// The lock makes concurrent first calls share one instance.
        /// </summary>
        public static MutexManager GetInstance()
        {
            lock (s_Lock)
            {
                if (s_Instance == null)
                {
                    s_Instance = new MutexManager();
                }

                return s_Instance;
            }
        }

        private readonly object m_Lock = new object();
        /// <summary>
        /// Keyed by the name without the suffix. Entries are never removed, so the same Mutex
        /// object is returned for a name for the instance's lifetime.
        /// </summary>
        private readonly Dictionary<string, Mutex> m_Mutexes = new Dictionary<string, Mutex>();

        private MutexManager()
        {
        }

        private static Mutex CreateMutex(string name)
        {
            Mutex mutex = null;

            try
            {
                // Creates the named mutex, or opens it if it already exists, without taking
                // ownership of it.
                mutex = new Mutex(false, name + MutexSuffix);
            }
            catch (UnauthorizedAccessException)
            {
                // A user without the right to create the mutex may still open an existing one
                try
                {
                    mutex = Mutex.OpenExisting(name + MutexSuffix);
                }
                catch (WaitHandleCannotBeOpenedException)
                {
                }
                catch (UnauthorizedAccessException)
                {
                }
            }
            catch (ApplicationException)
            {
            }
            catch (IOException)
            {
            }

            // Null means every attempt above failed; the caller retries.
            return mutex;
        }

        private static Mutex OpenMutex(string name)
        {
            Mutex mutex = new Mutex(false, name + MutexSuffix);

            return mutex;
        }

        public Mutex CreateOrOpenMutex(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name", "Cannot supply a null mutex name.");
            }

            // Lookup and insertion share the lock, so two threads cannot cache different mutexes
            // for the same name.
            lock (m_Lock)
            {
                Mutex mutex;

                if (!m_Mutexes.TryGetValue(name, out mutex))
                {
                    // Makes up to ten attempts with a 50 ms sleep after each failure, so there is
                    // about half a second of waiting before it gives up.
                    for (int i = 0; i < 10; i++)
                    {
                        mutex = CreateMutex(name);

                        if (mutex != null)
                        {
                            break;
                        }
                        Thread.Sleep(50);
                    }

                    if (mutex == null)
                    {
                        throw new MutexManagerException(String.Format("Unable to create or open mutex {0}.", name));
                    }

                    m_Mutexes.Add(name, mutex);
                }

                return mutex;
            }
        }

        /// <summary>
        /// A null mutex is ignored. The exception thrown when the calling thread does not own the
        /// mutex is swallowed, and so is AbandonedMutexException.
        /// </summary>
        public static void ReleaseMutex(Mutex mutex)
        {
            if (mutex != null)
            {
                try
                {
                    mutex.ReleaseMutex();
                }
                catch (ApplicationException)
                {
                }
                catch (AbandonedMutexException)
                {
                }
            }
        }
    }
}
