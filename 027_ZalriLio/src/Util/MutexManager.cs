using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using ZalriLio.SqlPrompt.Engine;

namespace ZalriLio.Util
{
	/// <summary>
	/// This class provides a high-level API for manipulating global <c><see cref="Mutex"/></c>es, correctly handling
	/// <c><see cref="Mutex"/></c>es which have been abandoned. It is a singleton.
	/// </summary>
	public class MutexManager
	{
		private static MutexManager sInstance;
		private static readonly object sSyncRoot = new Object();
		/// <summary>
		/// This suffix is appended to every mutex name. It comes from the hash of the local
		/// application data path, so processes share a mutex only when they compute the same hash.
		/// </summary>
		private static readonly string MutexNamePostfix = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData).GetHashCode().ToString("X"); 

		private readonly object mSyncRoot = new Object();
		private readonly Dictionary<string, Mutex> mMutexName_Mutex = new Dictionary<string, Mutex>();

		/// <summary>
		/// Returns the singleton instance of the <c>MutexManager</c>.
		/// </summary>
		/// <returns>The singleton instance of <c>MutexManager</c>.</returns>
		public static MutexManager GetInstance()
		{
			// The lock makes concurrent first calls create a single instance.
			lock (sSyncRoot)
				if (sInstance == null)
					sInstance = new MutexManager();

			return sInstance;
		}

		private MutexManager()
		{
			// Singleton pattern: prevent instantiation.
		}

		/// <summary>
		/// Returns null instead of throwing for the three exception types caught below; other
		/// exceptions propagate. initiallyOwned is false, so creating or opening does not acquire
		/// the mutex, and callers must WaitOne.
		/// </summary>
		private static Mutex TryMutex(string name)
		{
			Mutex result = null;
			try
			{
                result = new Mutex(false, name + MutexNamePostfix);
			}
			catch (UnauthorizedAccessException)
			{
				// On Citrix, a user has no access to create a mutex, but can use WaitHandle.OpenExisting
				try
				{
					result = Mutex.OpenExisting(name + MutexNamePostfix);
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
				// happens when we're on Citrix, or if there's an XP security setting of 
				// Network access: let everyone permissions apply to anonymous users.
				// I'm pretty sure that there are other ways of generating this exception...
			}
            catch (System.IO.IOException)
            {
                // Mutexes aren't supported on the file system, such as a network share.  Let's try to detect this and give a sensible message
                // but the hash will have changed to the hostname, so we can't do this
            }
			return result;
		}

        private static Mutex TryMutexSameSMuser(string name)
        {
            // create the mutex; DO NOT SEE if it works
            Mutex result = new Mutex(false, name + MutexNamePostfix);
            return result;
        }


		/// <summary>
		/// Creates or opens an existing mutex.
		/// </summary>
		/// <param name="name">The name of the mutex</param>
		/// <returns>The required <c><see cref="Mutex"/></c>.</returns>
		/// <exception cref="ArgumentNullException"><paramref name="name"/>is a <c>null</c> reference.</exception>
		/// <exception cref="MutexManagerException">The mutex could not be created or opened.</exception>
		public Mutex CreateOrOpenMutex(string name)
		{
			if (name == null) throw new ArgumentNullException("name", "Cannot supply a null mutex name.");

			// Callers pass a bare name without a Global\ or Local\ prefix. This assert checks that
			// only in debug builds.
			Debug.Assert(!name.StartsWith("Global\\") && !name.StartsWith("Local\\"));

			// Each process is quite eager to create a new mutex, so we can't ever lock on this!
			Mutex result;
	
			// Mutexes are cached per name, so repeated calls in this process return the same
			// instance. Entries are never removed or disposed here.
			lock (mSyncRoot)
			{
				if (!mMutexName_Mutex.TryGetValue(name, out result))
				{
					// Error... :-
					// The I/O package is not a valid win32 package.
					// Try creating it a few time with a delay to see if it happens just after the uninstaller has uninstalled it.
					for (int i = 0; i < 10; ++i)
					{
                        // Up to 10 attempts with a 50 ms sleep after each failure. A name that
                        // never opens holds mSyncRoot for about 500 ms before the exception,
                        // blocking other callers.
                        result = TryMutex(name);
						if (result != null) break;
						Thread.Sleep(50);
					}

					if (result == null)
					{
						throw new MutexManagerException(string.Format("Unable to create or open mutex {0}.", name));
					}
					// Only a successfully created mutex is cached, so a failed name is retried in
					// full on the next call.
					mMutexName_Mutex.Add(name, result);
				}
                return result;
            }
		}

		/// <summary>
		/// Releases a previously obtained mutex.
		/// </summary>
		/// <param name="mutex">
		/// The <c><see cref="Mutex"/></c> to release.
		/// If this argument is <c>null</c> then this method does nothing and returns.
		/// </param>
		public static void ReleaseMutex(Mutex mutex)
		{
			// Null is ignored. Releasing a mutex the calling thread does not own throws
			// ApplicationException, which is swallowed below, so unbalanced releases go unnoticed.
			if (mutex != null)
			{
				try
				{
					mutex.ReleaseMutex();
				}
				catch (ApplicationException)
				{
					// happens when we're on Citrix, or if there's an XP security setting of 
					// Network access: let everyone permissions apply to anonymous users.
					// I'm pretty sure that there are other ways of generating this exception...
				}
				catch (AbandonedMutexException)
				{
					// Ignore: this happens at as good as 100% of the time when more than one module starts up.
					// Microsoft acknowledges this and shrugs. It's annoying, but it's probably the right thing to do.
					// http://support.microsoft.com/?scid=kb%3Ben-us%3B320071&x=18&y=16
				}
			}
		}

		/// <summary>Closes the mutex created under this name and forgets it; an unknown name does nothing.</summary>
		public void CloseMutex(string name)
		{
			lock (mSyncRoot)
			{
				Mutex mutex;
				if (!mMutexName_Mutex.TryGetValue(name, out mutex)) return;
				mMutexName_Mutex.Remove(name);
				mutex.Close();
			}
		}
	}

	/// <summary>
	/// The exception that is thrown when there is an error with a <see cref="MutexManager" />.
	/// </summary>
	[global::System.Serializable]
	public class MutexManagerException : SqlPromptEngineException
	{
		/// <summary>
		/// Initialises a new instance of the <see cref="MutexManagerException" /> class.
		/// </summary>
		internal MutexManagerException()
		{
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="MutexManagerException" /> class with a specified error message.
		/// </summary>
		/// <param name="message">The message that describes the error.</param>
		internal MutexManagerException(String message)
			: base(message)
		{
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="MutexManagerException" /> class with a specified error message and a reference
		/// to the inner exception that is the cause of this exception.
		/// </summary>
		/// <param name="message">The error message that explains the reason for the exception.</param>
		/// <param name="innerException">
		/// The exception that is the cause of the current exception. If the <paramref name="innerException" /> parameter is not a
		/// null reference, the current exception is raised in a catch block that handles the inner exception.
		/// </param>
		internal MutexManagerException(String message, Exception innerException)
			: base(message, innerException)
		{
		}

		/// <summary>
		/// Initialises a new instance of the <see cref="MutexManagerException" /> class with serialised data.
		/// </summary>
		/// <param name="info">
		/// The <see cref="System.Runtime.Serialization.SerializationInfo" /> that holds the serialised object data about the
		/// exception being thrown.
		/// </param>
		/// <param name="context">The <see cref="System.Runtime.Serialization.StreamingContext" /> that contains contextual information about the source or destination.</param>
		/// <exception cref="ArgumentNullException">The <paramref name="info" /> parameter is a null reference</exception>
		/// <exception cref="System.Runtime.Serialization.SerializationException">The class name is a null reference or <see cref="Exception.HResult" /> is zero (0)</exception>
		internal MutexManagerException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
			: base(info, context)
		{
		}
	}

}
