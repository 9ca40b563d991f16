/*
 * Locates assemblies by reference, first in a caller-supplied local directory and then in the
 * global assembly cache for the current machine architecture. Each answer is memoised under the
 * reference's string form. The type also exposes the global cache's files as a collection that
 * opens each file as a module and keeps only those with metadata and an assembly identity.
 */
using System;
using System.Collections;
using System.IO;
using ZalriLio.Reflector.Tools;

namespace Reflector.CodeModel.Assembly
{
	internal class GacAssemblyCache : IAssemblyCache
	{
		private readonly IGacLocationFinder m_GacLocationFinder = new GacLocationFinder();
		private readonly AssemblyCache m_AssemblyCache = new AssemblyCache();
		private readonly Hashtable m_LocationCache = new Hashtable();

		#region IAssemblyCache Members

		public string QueryLocation(IAssemblyReference assemblyReference, string localPath)
		{
			string assemblyName = assemblyReference.ToString();
			// Results are cached per reference string, null included, so an assembly that was not
			// found once is not searched for again.
			if (m_LocationCache.ContainsKey(assemblyName))
				return (string) m_LocationCache[assemblyName];

			string location = null;
			if (localPath != null && localPath.Length > 0)
			{
				location = Path.Combine(localPath, assemblyReference.Name + ".dll");
				// The candidate localPath\Name.dll is kept only if it exists after environment
				// variables are expanded and it holds the requested assembly; otherwise the helper
				// cache searches the local directory.
				if (!File.Exists(EnvironmentVariable.ExpandEnvironmentVariables(location)) || !m_AssemblyCache.HasAssemblyReference(location, assemblyReference))
					location = m_AssemblyCache.QueryLocation(assemblyReference, new string[]{localPath}, 1);
			}

			// The global cache is consulted only when no local path was given or the local search
			// came back empty.
			if (location == null)
				location = m_GacLocationFinder.LocateAssembly(assemblyName, MachineArchitectureFinder.GetMachineArchitecture());

			m_LocationCache[assemblyName] = location;

			return location;
		}

		public IAssemblyLocationCollection Assemblies
		{
			get {return new AssemblyLocationCollection(m_GacLocationFinder.Assemblies);}
		}

		public IStringCollection Directories
		{
			get{return m_AssemblyCache.Directories;}
		}

		#endregion

		private class AssemblyLocationCollection : IAssemblyLocationCollection
		{
			private class AssemblyEnumerator : IEnumerator
			{
				private IAssemblyLocation current;
				private readonly IEnumerator filenames;

				public AssemblyEnumerator(IEnumerable filenames)
				{
					this.filenames = filenames.GetEnumerator();
				}

				public void Reset()
				{
					this.filenames.Reset();
				}

				/// <summary>
				/// Loads one module per file and skips files that lack metadata or an assembly
				/// reference; it returns false only when the file list runs out.
				/// </summary>
				public bool MoveNext()
				{
					this.current = null;
					while (this.current == null)
					{
						if (!this.filenames.MoveNext())
							return false;

						string filename = (string) this.filenames.Current;
						Module module = new Module(null, null, filename);
						if (module.HasMetaData && module.AssemblyReference != null)
							this.current = new AssemblyLocation(module.AssemblyReference, module.Location);
					}

					return true;
				}

				public object Current
				{
					get{return this.current;}
				}
			}
			private readonly IEnumerable m_Filenames;

			public AssemblyLocationCollection(IEnumerable filenames)
			{
				this.m_Filenames = filenames;
			}

			public IEnumerator GetEnumerator()
			{
				return new AssemblyEnumerator(this.m_Filenames);
			}

			/// <summary>
			/// Count, the indexer and CopyTo each call this, so every use re-enumerates and
			/// re-opens all files, and a caller reading several values pays that cost each time.
			/// </summary>
			private IAssemblyLocation[] ToArray()
			{
				ArrayList locations = new ArrayList();
				foreach (IAssemblyLocation location in this)
					locations.Add(location);

				IAssemblyLocation[] locationArray = new IAssemblyLocation[locations.Count];
				locations.CopyTo(locationArray, 0);

				return locationArray;
			}

			public int Count
			{
				get{return this.ToArray().Length;}
			}

			public IAssemblyLocation this[int index]
			{
				get{return this.ToArray()[index];}
			}

			public void CopyTo(Array array, int index)
			{
				this.ToArray().CopyTo(array, index);
			}

			public object SyncRoot
			{
				get{return null;}
			}

			public bool IsSynchronized
			{
				get{return false;}
			}
		}
	}
}
