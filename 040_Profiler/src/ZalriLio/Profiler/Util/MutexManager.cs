using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;

namespace ZalriLio.Profiler.Util
{
    /// <summary>
    /// This class manages mutex objects allowing for a mutex to be reused.
    /// </summary>
    public class MutexManager
    {
        /// <summary>
        /// The name suffix comes from the hash of the user's local app-data path, so different
        /// profiles get different mutexes. string.GetHashCode is not guaranteed stable across
        /// runtimes, so every process that shares a mutex must compute it the same way.
        /// </summary>
        private static readonly string s_MutexNamePrefix = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).GetHashCode().ToString("X");

        #region Private Methods
        /// <summary>
        /// Creates a new instance of a mutex.
        /// </summary>
        /// <param name="name">The friendly name of the mutex to be created.</param>
        /// <returns>
        /// A reference to the newly created mutex or null if an error has occurred.
        /// </returns>
        private static Mutex GetFirstRunningMutex(string name)
        {
            Mutex mutex = null;

            try
            {
                // initiallyOwned is false, so the caller must wait on the mutex before holding it.
                // A failure returns null so the caller can retry.
                mutex = new Mutex(false, name + s_MutexNamePrefix);
            }
            catch (UnauthorizedAccessException)
            {
            }
            catch (ApplicationException)
            {
            }
            catch (IOException)
            {
            }

            return mutex;
        }

        private static Mutex GetSecondRunningMutex(string name)
        {
            try
            {
                // Opening the existing mutex comes first; creation is only the fallback when it is
                // missing or cannot be opened.
                return Mutex.OpenExisting(name + s_MutexNamePrefix);
            }
            catch (WaitHandleCannotBeOpenedException)
            {
                return GetFirstRunningMutex(name);
            }
            catch (IOException)
            {
                return GetFirstRunningMutex(name);
            }
            catch (UnauthorizedAccessException)
            {
                return GetFirstRunningMutex(name);
            }
        }
        #endregion

        #region Mutex Controlling Code
        /// <summary>
        /// Gets a new or preexisting mutex with the provided name.
        /// </summary>
        /// <param name="name">The friendly name of the mutex to be retrieved/created.</param>
        /// <returns>
        /// Mutex reference that corresponds to the provided friend name.
        /// </returns>
        /// <exception cref="MutexManagerException">If the mutex named by the friendly name can not be accessed even after several attempts.</exception>
        /// <exception cref="ArgumentNullException">If the name parameter is null.</exception>
        public Mutex CreateOrOpenMutex(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name", "Cannot supply a null mutex name.");
            }

            Mutex createdMutex;

            lock (m_Lock)
            {
                // The cache is keyed by the name without the prefix. Each distinct name creates or
                // opens at most one Mutex per process.
                m_mutexCache.TryGetValue(name, out createdMutex);
                if (createdMutex == null)
                {
                    // Up to 10 attempts, 50 ms apart, so roughly half a second at most before
                    // throwing. The sleep runs while holding m_Lock and blocks other callers.
                    for (var i = 0; (createdMutex == null) && (i < 10); i++)
                    {
                        createdMutex = GetSecondRunningMutex(name);
                        if (createdMutex == null)
                        {
                            Thread.Sleep(50);
                        }
                    }

                    if (createdMutex == null)
                    {
                        throw new MutexManagerException(string.Format("Unable to create or open mutex {0}.", name));
                    }

                    // Only successfully obtained mutexes are cached; a failure leaves no entry.
                    m_mutexCache.Add(name, createdMutex);
                }
                return createdMutex;
            }
        }

        /// <summary>
        /// This method exhaustively releases all the mutexes reference count for the given mutex.
        /// </summary>
        /// <remarks>
        /// Currently, this methods is mostly just here to exhaust the reference count for a 
        /// given mutex, as the way the code is currently structured there is very little
        /// danger of the mutex becoming re-entrant. Should this situation change, plugging a
        /// check in here to determine how many times a mutex has been reacquired would make it
        /// usable again. This feature would need to call for a release the exact number of reacquisitions
        /// there were in order to free the mutex.
        /// </remarks>
        /// <param name="mutex">The reference to the mutex to be released.</param>
        public static void ReleaseMutex(Mutex mutex)
        {
            if (mutex != null)
            {
                try
                {
                    // Releases until ReleaseMutex throws ApplicationException, which happens once
                    // the calling thread no longer owns it. This works for any recursion count,
                    // and calling it without ownership does nothing.
                    while (true)
                    {
                        mutex.ReleaseMutex();
                    }
                    //call it until it stops releasing. Since this
                    //mutex is accessed by various threads and sanity
                    //checking if it has been acquired already defeats
                    //the purpose of it, it's going to have to stay this way.
                }
                catch (ApplicationException)
                {
                }
                catch (AbandonedMutexException)
                {
                }
            }
        }

        /// <summary>
        /// Closes a mutex with the name provided.
        /// </summary>
        /// <param name="name">The friendly name of the mutex to be closed.</param>
        public void CloseMutex(string name)
        {
            lock (m_Lock)
            {
                if (!m_mutexCache.ContainsKey(name))
                {
                    return;
                }
                var m = m_mutexCache[name];
                m_mutexCache.Remove(name);
                // The handle is closed for every holder of this cached Mutex; references returned
                // earlier must not be used afterwards.
                m.Close();
            }
        }
        #endregion

        #region Constructors and Singleton Pattern
        private readonly object m_Lock = new object();
        private IDictionary<string, Mutex> m_mutexCache = new Dictionary<string, Mutex>();

        /// <summary>
        /// Intentionally private, Singelton Pattern
        /// </summary>
        private MutexManager()
        {
        }

        private static readonly object s_Lock = new object();
        private static MutexManager sm_instance;
        /// <summary>
        /// This method retrieves the singelton instance of the mutex manager.
        /// </summary>
        /// <returns>The singelton instance of the <see cref="MutexManager"/>.</returns>
        public static MutexManager GetInstance()
        {
            // Creation is serialized by s_Lock so concurrent first calls share one instance and
            // one cache.
            lock (s_Lock)
            {
                if (sm_instance == null)
                {
                    sm_instance = new MutexManager();
                }

                return sm_instance;
            }
        }
        #endregion

    }
}
