using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Security.Permissions;

namespace ZalriLio.Profiler.IO
{
	/// <summary>
	/// This class can be used to either obtain unique directory or file names
	/// or to obtain a list of unique names which can be cleaned up as a block
	/// later on.
	/// </summary>
	[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey=
			"0x0024000004800000940000000602000000240000525341310004000001000100" +
			"CD0E3A84883A19C43865D37962588F4136406A70FDFEADAB6187AE9BAB7ECFB3CB" + 
			"F04DC1664799C2F511B8B114C7A5625C89EBC21CC2A8F865D0102433ED51BDE7DD" + 
			"0E72564E18CB68E8542439511246601E6F052C07DE2BCF20ACCA534829DB0C09A8" + 
			"A502FD752D69B20F6FDE52B8D9E149D7FF7C4791830481002DEF8D6AA5")]
    [EditorBrowsable(EditorBrowsableState.Never)]
	public class TemporaryFileManager : IDisposable
	{
		#region Statics

		static object _owners_lock = new Object();
		static object _nullOwnerKey = new Object();
		/// <summary>
		/// Keys use the owner's Equals and GetHashCode. The table holds each owner and its manager
		/// for the rest of the app domain, so neither is collected.
		/// </summary>
		static IDictionary _owners = new Hashtable();

		/// <summary>
		/// Gets or creates a temporary file manager for the specified owner. The
		/// file manager is guaranteed to have the same lifetime as the app domain,
		/// or until garbage collection.
		/// </summary>
		/// <param name="owner">
		/// An object whose <c>ToString</c> property can be used to make the returned
		/// file manager more identifiable. Typically you should pass the instance
		/// object itself.
		/// </param>
		/// <returns>
		/// An existing or new <see cref="TemporaryFileManager"/> for the owner.
		/// </returns>
		public static TemporaryFileManager GetTemporaryFileManager(object owner)
		{
			// The lock ensures concurrent callers with the same owner get a single manager.
			lock (_owners_lock) {
				object key = owner == null ? _nullOwnerKey : owner;
				TemporaryFileManager manager = _owners[key] as TemporaryFileManager;
				if (manager == null) {
					manager = owner == null
								? new TemporaryFileManager()
								: new TemporaryFileManager(owner.ToString());
					// Only managers obtained here are disposed at process exit. A manager built
					// with a public constructor must be disposed by whoever created it.
					AppDomain.CurrentDomain.ProcessExit += new EventHandler(manager.OnUnloadOrExit);
					_owners[key] = manager;
				}
				return manager;
			}
		}

		#endregion

		#region Instance properties/methods

		string _name;
		/// <summary>
		/// Used as a set of paths to delete on Dispose; every stored value is true.
		/// </summary>
		IDictionary _files;

		/// <summary>
		/// Constructs a temporary file manager with a nondescript name.
		/// </summary>
		public TemporaryFileManager() : this("<No name>")
		{
		}

		/// <summary>
		/// Constructs a temporary file manager with an indicative name (typically
		/// the source of the usage in client code).
		/// </summary>
		/// <param name="name">
		/// An indicative name that can greatly aid debugging later on.
		/// </param>
		public TemporaryFileManager(string name)
		{
			_name = name;
			_files = new Hashtable();
		}

		/// <summary>
		/// Returns the name of the temporary file manager.
		/// </summary>
		public string Name
		{
			get { return _name; }
		}

		private bool m_disposed;

		private string GenerateTemporaryFileName(bool file)
		{
			// Gives "<temp path>\<new GUID>.tmp" for files, and the same name without an extension
			// for directories.
			return Path.Combine(
			           Path.GetTempPath(),
			           Guid.NewGuid().ToString() + (file ? ".tmp" : ""));
		}

		private string GenerateTemporaryFileName()
		{
			return GenerateTemporaryFileName(true);
		}

		/// <summary>
		/// Generates a unique file name.
		/// </summary>
		/// <returns>A string containing the temporary file name.</returns>
		public string GetTempFilename()
		{
			return GetTempFilename(true);
		}

		/// <summary>
		/// This function throws an exception if this temporary file manager has
		/// already been disposed. It is a private function that any member functions
		/// can call to protect member data from leaking if the file manager
		/// is accessed after being disposed.
		/// </summary>
		private void CheckNotDisposed()
		{
			if (m_disposed)
				throw new ObjectDisposedException("TemporaryFileManager: " + _name);
		}

		/// <summary>
		/// Generates a unique file name, optionally creating it (an empty file)
		/// at the same time or not.
		/// </summary>
		/// <returns>
		/// A string containing the temporary file name.
		/// </returns>
        public string GetTempFilename(bool createFile)
        {
			CheckNotDisposed();
            string name;

            do
            {
                // Retries while the name is already handed out or already exists on disk. With
                // GUID names the loop almost always runs once.
                name = GenerateTemporaryFileName();
            } while (_files.Contains(name) || File.Exists(name));

            FileStream fileStream = null;
            try
            {
                if (createFile)
                {
		            // The file is created empty and closed in the finally block. Registration
		            // comes after File.Create, so a failed create registers nothing. Without
		            // createFile the name is still registered, so a file the caller later creates
		            // there is deleted on Dispose.
		            fileStream = File.Create(name);
                }
                _files[name] = true;
                return name;
            }
            finally
            {
                if (fileStream != null)
                {
                    fileStream.Close();
                }
            }
        }

		/// <summary>
		/// Generates a unique name for a temporary subdirectory (which it
		/// creates).
		/// </summary>
		/// <returns></returns>
		public string GetTempSubdirectoryName()
		{
			return GetTempSubdirectoryName(true);
		}

		/// <summary>
		/// Generates a unique name for a temporary subdirectory. 
		/// </summary>
		/// <param name="createDirectory">
		/// Indicates whether or not to create the subdirectory at the
		/// same time as returning its name. 
		/// </param>
		/// <returns>Temporary directory name.</returns>
		public string GetTempSubdirectoryName(bool createDirectory)
		{
			CheckNotDisposed();
			string name;
			do
			{
				name = GenerateTemporaryFileName(false);
			} while (_files.Contains(name) || Directory.Exists(name));

			// Registered before creation, so a failed CreateDirectory still leaves the name
			// registered. Dispose skips paths that do not exist.
			_files[name] = true;

			if (createDirectory)
			{
				Directory.CreateDirectory(name);
			}

			return name;
		}

		/// <summary>
		/// Registers an existing file or directory for removal on dispose.
		/// </summary>
		/// <param name="path">Path of file or directory.</param>
		public void RegisterFileOrDirectory(string path)
		{
			CheckNotDisposed();
			if (path == null)
			{
				throw new ArgumentNullException("path", "Cannot register null path with temporary file manager.");
			}

			// Registering the same path twice has no extra effect. A registered directory is
			// deleted recursively, so registering an existing folder removes all of its contents
			// on Dispose.
			_files[path] = true;
		}

		/// <summary>
		/// Called when the process exits.
		/// </summary>
		private void OnUnloadOrExit(object sender, EventArgs e)
		{
			// Dispose returns at once if already disposed, so an earlier explicit Dispose makes
			// this a no-op.
			Dispose();
		}

		/// <summary>
		/// Releases all resources used by this TemporaryFileManager.
		/// </summary>
		/// <param name="disposing">
		/// True if managed (and unmanaged) resources should be released. False
		/// means unmanaged only.
		/// </param>
		private void Dispose(bool disposing)
		{
			// Repeated calls do nothing.
			if (m_disposed)
				return;

			try
			{
				if (!disposing)
					return;

				// Delete the registered files and directories.
				foreach (String name in _files.Keys)
				{
					// Failures on one path are swallowed so the remaining paths are still deleted.
					// A path that failed stays on disk and is forgotten after Clear.
					try
					{
						if (Directory.Exists(name))
						{
							Directory.Delete(name, true);
						}
						else if (File.Exists(name))
						{
							File.Delete(name);
						}
					}
					catch (PathTooLongException) { }
					catch (DirectoryNotFoundException) { }
					catch (FileNotFoundException) { }
					catch (IOException) { }
					catch (UnauthorizedAccessException) { }
				}
				// The table is cleared after the loop because modifying a Hashtable while
				// enumerating its Keys throws.
				_files.Clear();
			}
			finally
			{
				// Set in finally, so even an early return or an unexpected exception leaves the
				// manager disposed. Later calls then throw ObjectDisposedException.
				m_disposed = true;
			}
		}

		/// <summary>
		/// Releases all resources used by this <see cref="TemporaryFileManager"/>.
		/// </summary>
		public void Dispose()
		{
			// Dispose of managed and unmanaged resources.
			Dispose(true);
			// Remove us from the finalization queue.
			GC.SuppressFinalize(this);
		}

		#endregion
	}
}
