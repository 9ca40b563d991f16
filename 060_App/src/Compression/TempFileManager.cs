/*
 * Creates uniquely named temporary files and directories under one shared root and records, per
 * path, whether Dispose should delete it. The root is resolved lazily under a static lock and then
 * cached. Path generation retries fresh GUID names until the path is neither registered nor
 * present on disk. Registry changes happen under syncLock, and creation and path generation throw
 * ObjectDisposedException once the manager is disposed.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Compression
{
	internal class TempFileManager : DisposableObject
	{
		public const string DefaultFileExtension = "tmp";

		/// <summary>
		/// Cached root, resolved once per process on first use of DefaultTempPath.
		/// </summary>
		private static string defaultTempPath;

		private static readonly object tempPathLock;

		private readonly string defaultExtension;

		private readonly string prefix;

		/// <summary>
		/// Both registries map a path to its autoDelete flag, which Dispose reads.
		/// </summary>
		private readonly IDictionary<string, bool> tempDirectories = new Dictionary<string, bool>();

		private readonly IDictionary<string, bool> tempFiles = new Dictionary<string, bool>();

		private readonly object syncLock = new object();

		public static string DefaultTempPath
		{
			get
			{
				string result;
				lock (tempPathLock)
				{
					if (defaultTempPath == null)
					{
						InitializeDefaultTempPath();
					}
					result = defaultTempPath;
				}
				return result;
			}
		}

		public TempFileManager()
			: this("", "tmp")
		{
		}

		public TempFileManager(string prefix)
			: this(prefix, "tmp")
		{
		}

		public TempFileManager(string prefix, string defaultExtension)
		{
			this.prefix = prefix;
			this.defaultExtension = defaultExtension;
		}

		public static string GenerateUniqueName(string namePrefix, string extension)
		{
			// Name is the prefix, the 32 hex digits of a new GUID, then a dot and the extension
			// only when one is given.
			StringBuilder stringBuilder = new StringBuilder($"{namePrefix}{Guid.NewGuid().ToString("N")}");
			if (!string.IsNullOrEmpty(extension))
			{
				stringBuilder.Append('.').Append(extension);
			}
			return stringBuilder.ToString();
		}

		public string CreateTempFile()
		{
			return CreateTempFileIn("", defaultExtension, createEmptyFile: true, autoDelete: true);
		}

		/// <summary>
		/// The subdirectory is joined to the root but not created. With createEmptyFile false the
		/// path is only reserved in the registry for the caller to create; with true it is
		/// registered only after File.Create succeeds.
		/// </summary>
		public virtual string CreateTempFileIn(string subdirectory, string extension, bool createEmptyFile, bool autoDelete)
		{
			ThrowIfDisposed();
			string text;
			// Monitor locks are reentrant, so GenerateFilePath taking syncLock again inside does
			// not block.
			lock (syncLock)
			{
				text = GenerateFilePath(subdirectory, extension);
				if (createEmptyFile)
				{
					FileStream fileStream = null;
					try
					{
						using (fileStream = File.Create(text))
						{
							tempFiles.Add(text, autoDelete);
						}
					}
					finally
					{
						fileStream?.Close();
					}
				}
				else
				{
					tempFiles.Add(text, autoDelete);
				}
			}
			return text;
		}

		public virtual DirectoryInfo CreateTempDirectory(bool autoDelete)
		{
			ThrowIfDisposed();
			string text;
			lock (syncLock)
			{
				text = GenerateDirectoryPath();
				DirectoryInfo result = Directory.CreateDirectory(text);
				tempDirectories.Add(text, autoDelete);
				return result;
			}
		}

		/// <summary>
		/// Unregistered paths throw. The entry stays registered when deletion fails, so Dispose can
		/// try again if it was marked autoDelete.
		/// </summary>
		public bool DeleteTempDirectory(string dirname)
		{
			bool result;
			lock (syncLock)
			{
				if (!tempDirectories.ContainsKey(dirname))
				{
					throw new ArgumentException("The directory name is not recognised as a temporary directory", "dirname");
				}
				bool deleted = ZalriLio.Util.DirectoryUtils.TryDeleteDirectory(dirname);
				if (deleted)
				{
					tempDirectories.Remove(dirname);
				}
				result = deleted;
			}
			return result;
		}

		protected string GenerateFilePath(string subdirectory, string extension)
		{
			ThrowIfDisposed();
			string text;
			lock (syncLock)
			{
				// Loops until the path is unused in the file registry and exists on disk neither
				// as a file nor as a directory.
				do
				{
					text = Path.Combine(Path.Combine(DefaultTempPath, subdirectory), GenerateUniqueName(prefix, extension));
				}
				while (tempFiles.ContainsKey(text) || File.Exists(text) || Directory.Exists(text));
			}
			return text;
		}

		protected string GenerateDirectoryPath()
		{
			ThrowIfDisposed();
			string text;
			lock (syncLock)
			{
				do
				{
					text = Path.Combine(DefaultTempPath, GenerateUniqueName(prefix, ""));
				}
				while (tempDirectories.ContainsKey(text) || File.Exists(text) || Directory.Exists(text));
			}
			return text;
		}

		private static void InitializeDefaultTempPath()
		{
			// The RGTEMP environment variable overrides the root. When it is unset, a ZalriLio
			// subfolder of the user temp path is used.
			string text = Environment.GetEnvironmentVariable("RGTEMP");
			if (string.IsNullOrEmpty(text))
			{
				text = Path.Combine(Path.GetTempPath(), "ZalriLio\\");
			}
			string probeFile = null;
			FileStream fileStream = null;
			try
			{
				if (!Directory.Exists(text))
				{
					Directory.CreateDirectory(text);
				}
				probeFile = Path.Combine(text, Guid.NewGuid().ToString("N"));
				// Creating a throwaway file proves the root is writable; any failure here,
				// including creating the folder, falls back to the plain system temp path.
				fileStream = File.Create(probeFile);
			}
			catch
			{
				text = Path.GetTempPath();
			}
			finally
			{
				if (fileStream != null)
				{
					fileStream.Close();
					File.Delete(probeFile);
				}
			}
			defaultTempPath = text;
		}

		protected override void Dispose(bool disposing)
		{
			lock (syncLock)
			{
				// Only the first disposal deletes anything; exceptions per entry are swallowed so
				// one failure does not stop the rest, and entries marked false stay on disk.
				if (!base.IsDisposed)
				{
					foreach (KeyValuePair<string, bool> file in tempFiles)
					{
						try
						{
							if (file.Value)
							{
								TryDeleteFile(file.Key);
							}
						}
						catch
						{
						}
					}
					foreach (KeyValuePair<string, bool> directory in tempDirectories)
					{
						try
						{
							if (directory.Value)
							{
								ZalriLio.Util.DirectoryUtils.TryDeleteDirectory(directory.Key);
							}
						}
						catch
						{
						}
					}
				}
				base.Dispose(disposing);
			}
		}

		private bool TryDeleteFile(string path)
		{
			bool result;
			try
			{
				// Attributes are reset to Normal first so a read-only file can be deleted; only
				// IOException becomes false, other exceptions reach the caller.
				File.SetAttributes(path, FileAttributes.Normal);
				File.Delete(path);
				result = true;
			}
			catch (IOException)
			{
				result = false;
			}
			return result;
		}

		static TempFileManager()
		{
			tempPathLock = new object();
		}
	}
}
