/*
 * Keeps a disk cache of generated output for assemblies across numbered temp folders. A cache file
 * belongs to an assembly when the MSF signature read from the cache file equals the PE signature
 * read from the assembly. Lookups probe the folders in order and report whether the match is the
 * live file or a copy renamed with a fixed suffix. RemoveFromCache creates that suffixed copy and
 * RestoreFromCache moves it back. WriteAssemblyFiles builds an entry by copying each module's
 * output, registering types, methods and source lines in the injected code location cache, and
 * then writing an origin file that holds the assembly path. Restoring, removing, clearing and
 * building raise the updated event.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using log4net;
using LoggingSupport;
using App.Resources;
using Adapters;
using Binary.Images;
using Contracts;
using ModuleOutput;
using AppSupport;
using ZalriLio.Reflector.Addin.Engine;
using ZalriLio.Reflector.Tools;
namespace AssemblyCaching
{
	internal class AssemblyCacheEngine : IEngine
	{
		/// <summary>
		/// Result of a cache lookup: index is the numbered temp folder where the match was found,
		/// and pending is true when the match was the suffixed copy left by RemoveFromCache rather
		/// than the live file.
		/// </summary>
		private class CacheLocation
		{
			private readonly int index;
			private readonly bool pending;
			public CacheLocation(int index, bool pending)
			{
				this.index = index;
				this.pending = pending;
			}
			public bool IsPending()
			{
				return this.pending;
			}
			public int GetIndex()
			{
				return this.index;
			}
		}
		private static readonly ILog log;
		private readonly ICodeLocationCache codeLocationCache;
		private EventHandler updated;
		private delegate CliSignature SignatureReader(Stream input);
		internal delegate bool CancellationCheck();
		static AssemblyCacheEngine()
		{
			AssemblyCacheEngine.log = LogService2.GetLogger((string)StringTable2.ReadFragment14788Len74());
		}
		public AssemblyCacheEngine(ICodeLocationCache codeLocationCache)
		{
			this.codeLocationCache = codeLocationCache;
		}
		public void PrepareCache()
		{
			TempFolders.EnsureCacheFolder();
		}
		/// <summary>
		/// True only when a live, non-suffixed cache file with a matching signature exists; a
		/// suffixed copy counts as not cached.
		/// </summary>
		public bool IsCached(AssemblyReference reference)
		{
			string location = reference.Location;
			CliSignature signature = AssemblyCacheEngine.ReadAssemblySignature(location);
			AssemblyCacheEngine.CacheLocation cacheLocation = AssemblyCacheEngine.FindCacheLocation(AssemblyCacheEngine.GetCacheFileName(location), signature);
			return cacheLocation != null && !cacheLocation.IsPending();
		}
		/// <summary>
		/// Collects the references that have a live matching cache file; an IOException while
		/// probing skips that reference, but one thrown while reading the assembly's own signature
		/// propagates.
		/// </summary>
		public ICollection<AssemblyReference> GetStaleReferences(ICollection<AssemblyReference> references)
		{
			this.PrepareCache();
			ZalriLio.Reflector.Debugger.Engine.Util.HashSet<AssemblyReference> hashSet = new ZalriLio.Reflector.Debugger.Engine.Util.HashSet<AssemblyReference>();
			foreach (AssemblyReference current in references)
			{
				string text = current.Location;
				CliSignature signature = AssemblyCacheEngine.ReadAssemblySignature(text);
				try
				{
					AssemblyCacheEngine.CacheLocation cacheLocation = AssemblyCacheEngine.FindCacheLocation(AssemblyCacheEngine.GetCacheFileName(text), signature);
					if (cacheLocation != null && !cacheLocation.IsPending())
					{
						hashSet.Add(current);
					}
				}
				catch (IOException)
				{
				}
			}
			return hashSet;
		}
		/// <summary>
		/// Compares PE signatures. A missing or unreadable file gives a null signature, so two such
		/// files count as the same, and one readable file against one unreadable file counts as
		/// different.
		/// </summary>
		public static bool SameAssembly(string firstPath, string secondPath)
		{
			CliSignature first = AssemblyCacheEngine.ReadAssemblySignature(firstPath);
			CliSignature second = AssemblyCacheEngine.ReadAssemblySignature(secondPath);
			if (first != null)
			{
				return first.Equals(second);
			}
			return second == null;
		}
		public IEnumerable<string> EnumerateCacheFiles()
		{
			foreach (string cacheDirectory in TempFolders.GetLockedFolders())
			{
				string[] files = Directory.GetFiles(cacheDirectory, (string)StringTable2.ReadFragment240584Len10());
				foreach (string filePath in files)
				{
					yield return filePath;
				}
			}
		}
		public IEnumerable<string> EnumerateCacheDirectories()
		{
			foreach (string cacheDirectory in TempFolders.GetLockedFolders())
			{
				string[] subdirectories = Directory.GetDirectories(cacheDirectory, (string)StringTable2.ReadFragment240584Len24());
				foreach (string subdirectory in subdirectories)
				{
					// Builds the entry path from the parent directory and the subdirectory name
					// without its extension, joined by a fixed string; the entry is yielded only
					// if its origin file exists.
					string entryPath = Path.GetDirectoryName(subdirectory) + (string)StringTable2.TextAt80Len2() + Path.GetFileNameWithoutExtension(subdirectory);
					if (File.Exists(AssemblyCacheEngine.GetOriginPath(entryPath)))
					{
						yield return entryPath;
					}
				}
			}
		}
		/// <summary>
		/// Returns the assembly path recorded in the entry's origin file, or an empty string if
		/// that file is missing; other IO errors propagate.
		/// </summary>
		public string ReadCachedText(string path)
		{
			string result;
			try
			{
				result = File.ReadAllText(AssemblyCacheEngine.GetOriginPath(path));
			}
			catch (FileNotFoundException)
			{
				result = string.Empty;
			}
			return result;
		}
		/// <summary>
		/// Lock-free subscribe: the handler is combined into a snapshot, and the swap is retried
		/// until no other thread has changed the field in between.
		/// </summary>
		public void AddUpdateHandler(EventHandler handler)
		{
			EventHandler eventHandler = this.updated;
			EventHandler eventHandler2;
			do
			{
				eventHandler2 = eventHandler;
				EventHandler value = (EventHandler)Delegate.Combine(eventHandler2, handler);
				eventHandler = Interlocked.CompareExchange<EventHandler>(ref this.updated, value, eventHandler2);
			}
			while (eventHandler != eventHandler2);
		}
		public void OnUpdated()
		{
			// Copied to a local so a concurrent subscribe cannot change the delegate between the
			// null check and the call.
			EventHandler handler = this.updated;
			if (handler != null)
			{
				handler(this, EventArgs.Empty);
			}
		}
		/// <summary>
		/// Returns null when the file is absent or the reader throws InvalidOperationException; any
		/// other exception from opening or parsing propagates to the caller.
		/// </summary>
		private static CliSignature ReadSignature(string path, AssemblyCacheEngine.SignatureReader reader)
		{
			if (File.Exists(path))
			{
				using (FileStream fileStream = new FileStream(path, FileMode.Open, FileAccess.Read))
				{
					try
					{
						return reader(fileStream);
					}
					catch (InvalidOperationException)
					{
					}
				}
			}
			return null;
		}
		private static CliSignature ReadAssemblySignature(string path)
		{
			return AssemblyCacheEngine.ReadSignature(path, new AssemblyCacheEngine.SignatureReader(AssemblyCacheEngine.ReadPortableExecutableSignature));
		}
		private static CliSignature ReadSymbolSignature(string path)
		{
			return AssemblyCacheEngine.ReadSignature(path, new AssemblyCacheEngine.SignatureReader(AssemblyCacheEngine.ReadMsfSignature));
		}
		private static string GetCacheFileName(string path)
		{
			string fileNameWithoutExtension = Path.GetFileNameWithoutExtension(path);
			return fileNameWithoutExtension + (string)StringTable2.ReadFragment43600Len8();
		}
		/// <summary>
		/// Probes folder 0, 1, 2... and returns the first folder where the cache file name is not
		/// yet taken, creating that folder if needed. For example, if folder 0 already holds the
		/// name, the path in folder 1 is returned.
		/// </summary>
		private static string CreateCachePath(string path)
		{
			string str = AssemblyCacheEngine.GetCacheFileName(path);
			int num = 0;
			string text;
			do
			{
				text = Path.Combine(TempFolders.GetNumberedFolder(num), str);
				num++;
			}
			while (File.Exists(text));
			string directoryName = Path.GetDirectoryName(text);
			if (!Directory.Exists(directoryName))
			{
				Directory.CreateDirectory(directoryName);
			}
			return text;
		}
		/// <summary>
		/// A null assembly signature never matches, so assemblies whose signature cannot be read
		/// are never found in the cache.
		/// </summary>
		private static bool MatchesSignature(string path, CliSignature signature)
		{
			if (signature == null)
			{
				return false;
			}
			if (File.Exists(path))
			{
				CliSignature other = AssemblyCacheEngine.ReadSymbolSignature(path);
				if (signature.Equals(other))
				{
					return true;
				}
			}
			return false;
		}
		/// <summary>
		/// Folder 0 is always probed. Higher folders are probed while they exist. In each folder
		/// the suffixed copy is checked before the live file, so a folder holding both reports
		/// pending. Returns null after the last existing folder.
		/// </summary>
		private static AssemblyCacheEngine.CacheLocation FindCacheLocation(string fileName, CliSignature signature)
		{
			int num = 0;
			do
			{
				string path = Path.Combine(TempFolders.GetNumberedFolder(num), fileName);
				if (AssemblyCacheEngine.MatchesSignature(path + (string)StringTable2.ReadFragment22144Len18(), signature))
				{
					return new AssemblyCacheEngine.CacheLocation(num, true);
				}
				if (AssemblyCacheEngine.MatchesSignature(path, signature))
				{
					return new AssemblyCacheEngine.CacheLocation(num, false);
				}
				num++;
			}
			while (Directory.Exists(TempFolders.GetNumberedFolder(num)));
			return null;
		}
		public bool RestoreFromCache(AssemblyReference reference)
		{
			string location = reference.Location;
			CliSignature signature = AssemblyCacheEngine.ReadAssemblySignature(location);
			AssemblyCacheEngine.CacheLocation cacheLocation = AssemblyCacheEngine.FindCacheLocation(AssemblyCacheEngine.GetCacheFileName(location), signature);
			if (cacheLocation == null)
			{
				return false;
			}
			bool flag = true;
			// A pending entry has to be renamed back before it can be used.
			if (cacheLocation.IsPending())
			{
				string text = Path.Combine(TempFolders.GetNumberedFolder(cacheLocation.GetIndex()), AssemblyCacheEngine.GetCacheFileName(location));
				string text2 = text + (string)StringTable2.ReadFragment22144Len18();
				try
				{
					File.Move(text2, text);
				}
				catch (IOException)
				{
					// The move failed. If the live file exists anyway, restoring still succeeds
					// and a leftover suffixed copy is deleted on a best-effort basis; otherwise
					// restoring fails.
					if (!File.Exists(text))
					{
						flag = false;
					}
					else
					{
						if (File.Exists(text2))
						{
							try
							{
								File.Delete(text2);
							}
							catch (IOException)
							{
							}
							catch (UnauthorizedAccessException)
							{
							}
						}
					}
				}
			}
			if (!flag)
			{
				return flag;
			}
			// Subscribers are notified only when a match was found and is now live.
			this.OnUpdated();
			return flag;
		}
		public void RemoveFromCache(AssemblyReference reference)
		{
			string location = reference.Location;
			CliSignature signature = AssemblyCacheEngine.ReadAssemblySignature(location);
			AssemblyCacheEngine.CacheLocation cacheLocation = AssemblyCacheEngine.FindCacheLocation(AssemblyCacheEngine.GetCacheFileName(location), signature);
			if (cacheLocation != null)
			{
				string text = Path.Combine(TempFolders.GetNumberedFolder(cacheLocation.GetIndex()), AssemblyCacheEngine.GetCacheFileName(location));
				try
				{
					// Any older suffixed copy is deleted first so the rename cannot collide with
					// it. If the located entry was already pending, nothing is moved, but the
					// update event still fires.
					if (File.Exists(text))
					{
						string text2 = text + (string)StringTable2.ReadFragment22144Len18();
						if (File.Exists(text2))
						{
							File.Delete(text2);
						}
						File.Move(text, text2);
					}
				}
				catch (UnauthorizedAccessException)
				{
					throw new PathAccessException(text);
				}
				catch (IOException)
				{
					throw new PathAccessException(text);
				}
				this.OnUpdated();
			}
		}
		public void ClearCacheEntries()
		{
			// Empties the temp folders and also clears the code location cache, so the two stay
			// consistent.
			TempFolders.CleanupFolders();
			this.codeLocationCache.ClearAll();
			this.OnUpdated();
		}
		public ReferenceGroup BuildAssemblyCache(AssemblyReference reference, IHostContext hostContext, FrameworkLanguageSelection selection, CancelToken cancelToken, EventHandler<ProgressEventArgs> progress, ProFeatureMode mode)
		{
			string text = reference.Location;
			// The cache path, and possibly its folder, is created before the language and version
			// checks, so an unsupported selection throws after that step.
			string text2 = AssemblyCacheEngine.CreateCachePath(text);
			SourceLanguage language;
			switch (selection.Language)
			{
			case LanguageSelection.CSharp:
				language = SourceLanguage.CSharp;
				break;
			case LanguageSelection.VBNet:
				language = SourceLanguage.VisualBasic;
				break;
			default:
				throw new ArgumentOutOfRangeException();
			}
			AccessLevel version;
			// The language version is passed on as an AccessLevel: V1 becomes Private, V2 becomes
			// Internal, and Latest becomes Public.
			switch (selection.GetLanguageVersion())
			{
			case LanguageVersion.V1:
				version = AccessLevel.Private;
				break;
			case LanguageVersion.V2:
				version = AccessLevel.Internal;
				break;
			case LanguageVersion.Latest:
				version = AccessLevel.Public;
				break;
			default:
				throw new ArgumentOutOfRangeException();
			}
			List<INamedItem> results = new List<INamedItem>();
			List<INamedItem> notes = new List<INamedItem>();
			List<INamedItem> diagnostics = new List<INamedItem>();
			// The callback runs once per written module and collects its three item lists into the
			// returned group.
			this.WriteAssemblyFiles(text, text2, hostContext, language, version, progress, () => cancelToken.IsCancelled(), delegate(IModuleInfo module)
			{
				results.AddRange(module.GetNameItems());
				notes.AddRange(module.GetFullNameItems());
				diagnostics.AddRange(module.GetDisplayNameItems());
			}, mode);
			this.OnUpdated();
			return new ReferenceGroup(results, notes, diagnostics, text2);
		}
		internal string WriteAssemblyFiles(string assemblyPath, string cachePath, IHostContext hostContext, SourceLanguage language, AccessLevel version, EventHandler<ProgressEventArgs> progress, AssemblyCacheEngine.CancellationCheck isCancelled, Action<IModuleInfo> moduleWritten, ProFeatureMode mode)
		{
			AssemblyCacheEngine.log.DebugFormat((string)StringTable2.ReadFragment21766Len62(), assemblyPath);
			AssemblyDocument document = null;
			try
			{
				document = new AssemblyDocument(assemblyPath, new Uri(cachePath + (string)StringTable2.ReadFragment20952Len16()), hostContext, language, version, mode == ProFeatureMode.const_0);
			}
			catch (FileNotFoundException ex)
			{
				throw new EngineException(ex.Message, ex);
			}
			string text = null;
			IModuleWriter writer = null;
			// A module writer exists only in mode const_0, or in mode const_1 when the document
			// has a signature. Otherwise writer stays null, which the using statement and every
			// writer call allow.
			if (mode == ProFeatureMode.const_0 || (mode == ProFeatureMode.const_1 && document.HasSignature()))
			{
				writer = new Class604(assemblyPath, new Class605(assemblyPath, cachePath));
			}
			try
			{
				using (writer)
				{
					bool flag = false;
					// Index path: the cache file name placed beside the cache path with a fixed
					// separator; an exception or cancellation deletes this path.
					text = Path.GetDirectoryName(cachePath) + (string)StringTable2.ReadFragment1188Len2() + Path.GetFileNameWithoutExtension(cachePath) + (string)StringTable2.ReadFragment43600Len8();
					int num = document.CountTypes();
					int num2 = 0;
					using (IEnumerator<IModuleInfo> enumerator = document.EnumerateTypes().GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							IModuleInfo current = enumerator.Current;
							// Cancellation is checked per module, per type and per method. A break
							// in an inner loop still lets the current module flush, register its
							// lines and report progress before the next module check stops the
							// walk.
							if (isCancelled != null && isCancelled())
							{
								flag = true;
								break;
							}
							string localPath;
							using (Stream stream = current.OpenStream())
							{
								Uri location = current.Location;
								localPath = location.LocalPath;
								if (!Directory.Exists(Path.GetDirectoryName(localPath)))
								{
									Directory.CreateDirectory(Path.GetDirectoryName(localPath));
								}
								// A file written by an earlier run is left read-only below, so its
								// attribute must be reset or the FileMode.Create open would be
								// denied.
								if (File.Exists(localPath))
								{
									File.SetAttributes(localPath, FileAttributes.Normal);
								}
								try
								{
									using (FileStream fileStream = new FileStream(localPath, FileMode.Create, FileAccess.Write))
									{
										int num3;
										// Copies byte by byte until ReadByte returns -1 at end of
										// stream.
										while ((num3 = stream.ReadByte()) >= 0)
										{
											fileStream.WriteByte((byte)num3);
										}
									}
								}
								catch (UnauthorizedAccessException innerException)
								{
									throw new EngineException(string.Format((string)StringTable2.ReadFragment20270Len328(), localPath, innerException.Message), innerException);
								}
							}
							File.SetAttributes(localPath, FileAttributes.ReadOnly);
							if (writer != null)
							{
								writer.WriteModule(current);
							}
							using (IEnumerator<ITypeInfo> enumerator2 = current.Types.GetEnumerator())
							{
								while (enumerator2.MoveNext())
								{
									ITypeInfo current2 = enumerator2.Current;
									if (isCancelled != null && isCancelled())
									{
										flag = true;
										break;
									}
									// Registers each type name with the output file and the type's
									// index in the module, so the code location cache can map the
									// name back to a position in that file.
									this.codeLocationCache.imethod_2(current2.GetTypeName(), localPath, current.GetTypeIndex(current2));
									using (IEnumerator<IMethodDebugInfo> enumerator3 = current2.Methods.GetEnumerator())
									{
										while (enumerator3.MoveNext())
										{
											IMethodDebugInfo current3 = enumerator3.Current;
											if (isCancelled != null && isCancelled())
											{
												flag = true;
												break;
											}
											this.codeLocationCache.imethod_2(AssemblyCacheEngine.GetMethodKey(current3), localPath, current.GetMethodIndex(current3));
											// Methods the writer does not accept are added back to
											// the module through AddMethod.
											if (writer != null && !writer.WriteMethod(current3))
											{
												current.AddMethod(current2, current3);
											}
										}
									}
								}
							}
							// Flushed only after every type and method of the module has been
							// passed to the writer.
							if (writer != null)
							{
								writer.Flush();
							}
							using (IEnumerator<ILineInfo> enumerator4 = current.GetSourceLines().GetEnumerator())
							{
								while (enumerator4.MoveNext())
								{
									ILineInfo current4 = enumerator4.Current;
									// Registers each source line with its offset, column and
									// document for this output file.
									this.codeLocationCache.imethod_4(localPath, current4.GetLine(), current4.Offset, current4.GetColumn(), current4.GetDocument());
								}
							}
							if (moduleWritten != null)
							{
								moduleWritten(current);
							}
							num2++;
							if (progress != null)
							{
								// Reports the total module count and the number completed so far;
								// for example, 3 of 10 after the third module.
								progress(this, new ProgressEventArgs(num, num2));
							}
						}
					}
					if (!flag && writer != null)
					{
						writer.Close();
					}
					// The origin file is written only on a full run. EnumerateCacheDirectories and
					// ReadCachedText depend on it, so an interrupted build is never listed as an
					// entry.
					if (!flag)
					{
						File.WriteAllText(AssemblyCacheEngine.GetOriginPath(text), assemblyPath);
					}
				}
			}
			catch (Exception)
			{
				// Any failure removes the index file and the document's output folder before
				// rethrowing.
				AssemblyCacheEngine.DeleteCacheOutput(text, document.LanguageHomepage().LocalPath);
				throw;
			}
			// The check runs again after the walk, so a cancellation that arrives late still
			// removes the output, even when the origin file was already written.
			if (isCancelled != null && isCancelled())
			{
				AssemblyCacheEngine.DeleteCacheOutput(text, document.LanguageHomepage().LocalPath);
			}
			return text;
		}
		private static string GetOriginPath(string path)
		{
			return Path.Combine(Path.GetDirectoryName(path), Path.GetFileNameWithoutExtension(path) + (string)StringTable2.ReadFragment15416Len24());
		}
		private static string GetMethodKey(IMethodDebugInfo method)
		{
			return AssemblyCacheEngine.AdjustName(method.GetSourceFile(), method.Method.Name);
		}
		/// <summary>
		/// When the method name starts with a fixed prefix, that prefix text in name is replaced
		/// and a further fixed fragment is removed; otherwise name is returned unchanged.
		/// </summary>
		private static string AdjustName(string name, string methodName)
		{
			if (methodName.StartsWith((string)StringTable2.ReadFragment29074Len8()))
			{
				return name.Replace((string)StringTable2.ReadFragment29074Len8(), (string)StringTable2.ReadFragment190892Len18()).Replace((string)StringTable2.ReadFragment89618Len4(), string.Empty);
			}
			return name;
		}
		/// <summary>
		/// Best-effort removal: the folder's contents are emptied before the folder is deleted, and
		/// every exception is swallowed so the caller's own exception or return is not hidden.
		/// </summary>
		private static void DeleteCacheOutput(string indexPath, string outputPath)
		{
			try
			{
				File.Delete(indexPath);
				string directoryName = Path.GetDirectoryName(outputPath);
				TempFolders.DeleteFolderContents(directoryName);
				Directory.Delete(directoryName);
			}
			catch (Exception)
			{
			}
		}
		public IEnumerable<string> EnumerateCacheEntries()
		{
			foreach (string cacheDirectory in TempFolders.GetLockedFolders())
			{
				yield return cacheDirectory;
			}
		}
		public long CacheSize
		{
			get
			{
				// Totals below 5000 bytes are reported as 0, so an almost empty cache reads as
				// empty.
				long num = AssemblyCacheEngine.GetDirectorySize(new DirectoryInfo(TempFolders.GetCacheFolder()));
				if (num < 5000L)
				{
					return 0L;
				}
				return num;
			}
		}
		/// <summary>
		/// Recursive sum of the lengths of all files in the directory and its subdirectories.
		/// </summary>
		private static long GetDirectorySize(DirectoryInfo directory)
		{
			long num = 0L;
			FileInfo[] files = directory.GetFiles();
			for (int i = 0; i < files.Length; i++)
			{
				FileInfo fileInfo = files[i];
				num += fileInfo.Length;
			}
			DirectoryInfo[] directories = directory.GetDirectories();
			for (int j = 0; j < directories.Length; j++)
			{
				DirectoryInfo subdirectory = directories[j];
				num += AssemblyCacheEngine.GetDirectorySize(subdirectory);
			}
			return num;
		}
		public void SuspendCacheWrites()
		{
			this.codeLocationCache.imethod_5();
		}
		public void ResumeCacheWrites()
		{
			this.codeLocationCache.imethod_6();
		}
		private static CliSignature ReadPortableExecutableSignature(Stream stream)
		{
			PortableExecutableReader reader = new PortableExecutableReader(stream);
			return reader.Signature;
		}
		private static CliSignature ReadMsfSignature(Stream stream)
		{
			MsfReader reader = new MsfReader(stream);
			return reader.Signature;
		}
	}
}
