/*
 * Finds assembly file paths in the global assembly cache through native fusion interfaces. The
 * first lookup, or the first full enumeration, walks the cache once through AssemblyEnumerator.
 * That walk fills pathsByName and assemblyPaths, and sets isLoaded when it reaches the end.
 * FindAssemblyPath then picks one path for the requested architecture, falling back to MSIL or to
 * a sole entry. A single static lock guards loading across all instances and enumerators.
 */
namespace AppSupport
{
	using System;
	using System.Runtime.InteropServices;
	using System.Collections;
	using System.Text;
	using System.Text.RegularExpressions;
	using App.Resources;

	using ZalriLio.Reflector.Tools;

	internal class GacLocator : IGacLocationFinder
	{
		/// <summary>
		/// Shared by every instance and by the enumerator; because Monitor locks are reentrant,
		/// LoadAll can run inside FindAssemblyPath's lock while MoveNext takes the same lock again.
		/// </summary>
		private static readonly object syncRoot = new object();

		/// <summary>
		/// Keys are lowercased display names cut at a string-table marker; values are Hashtables
		/// from ProcessorArchitecture to path.
		/// </summary>
		private Hashtable pathsByName;

		private ArrayList assemblyPaths;

		/// <summary>
		/// Holds the architecture table of the last enumerated name that starts with a string-table
		/// prefix, and serves as a fallback in FindAssemblyPath.
		/// </summary>
		private Hashtable systemPaths = new Hashtable();

		private bool isLoaded;

		public string FindAssemblyPath(string name, ProcessorArchitecture architecture)
		{
			lock (syncRoot)
			{
				// Keys are stored lowercased in MoveNext, so the lookup name must be lowercased to
				// match.
				name = name.ToLower();
				if (!this.isLoaded)
				{
					this.LoadAll();
				}
				if (this.pathsByName.Contains(name))
				{
					Hashtable hashtable = (Hashtable)this.pathsByName[name];
					string text = SelectPath(hashtable, architecture);
					if (text != null)
					{
						return text;
					}
				}
				// A name with no usable entry that starts with the prefix falls back to
				// systemPaths.
				if (name.StartsWith(StringTable2.ReadFragment28214Len16()))
				{
					string text2 = SelectPath(this.systemPaths, architecture);
					if (text2 != null)
					{
						return text2;
					}
				}
				return null;
			}
		}

		public IEnumerable Assemblies
		{
			get
			{
				// Before loading completes, enumeration goes through a fresh enumerator that
				// rebuilds the tables; after that, the cached path list is returned directly.
				if (!this.isLoaded)
				{
					return new GacLocator.AssemblyEnumerable(this);
				}
				return this.assemblyPaths;
			}
		}

		/// <summary>
		/// Tries the exact architecture, then MSIL, then the only entry if there is exactly one;
		/// for example, a table holding x86 and AMD64 asked for IA64 gives null.
		/// </summary>
		private static string SelectPath(Hashtable pathsByArchitecture, ProcessorArchitecture architecture)
		{
			if (pathsByArchitecture.Contains(architecture))
			{
				return (string)pathsByArchitecture[architecture];
			}
			if (pathsByArchitecture.Contains(ProcessorArchitecture.MSIL))
			{
				return (string)pathsByArchitecture[ProcessorArchitecture.MSIL];
			}
			if (pathsByArchitecture.Count == 1)
			{
				IDictionaryEnumerator dictionaryEnumerator = pathsByArchitecture.GetEnumerator();
				dictionaryEnumerator.MoveNext();
				return (string)dictionaryEnumerator.Value;
			}
			return null;
		}

		/// <summary>
		/// Runs an enumerator to the end only for its side effects: MoveNext fills the tables and
		/// finally sets isLoaded.
		/// </summary>
		private void LoadAll()
		{
			IEnumerator enumerator = new GacLocator.AssemblyEnumerable(this).GetEnumerator();
			while (enumerator.MoveNext())
			{
				object current = enumerator.Current;
			}
		}

		/// <summary>
		/// Matches a string-table pattern against the lowercased display name and maps capture
		/// group 1 to an architecture; no match or an unknown value gives MSIL.
		/// </summary>
		private static ProcessorArchitecture ParseArchitecture(string displayName)
		{
			Match m = Regex.Match(displayName, StringTable2.ReadTextAt15194Len54());
			if (m.Success)
			{
				string value = m.Groups[1].Value;
				if (value == StringTable2.ReadFragment16448Len6())
				{
					return ProcessorArchitecture.x86;
				}
				if (value == StringTable2.ReadTextAt14290Len10())
				{
					return ProcessorArchitecture.AMD64;
				}
				if (value == StringTable2.ReadTextAt14126Len8())
				{
					return ProcessorArchitecture.IA64;
				}
				if (value == StringTable2.ReadTextAt14038Len8())
				{
					return ProcessorArchitecture.MSIL;
				}
				if (value == StringTable2.ReadTextAt11810Len8())
				{
					return ProcessorArchitecture.NONE;
				}
				return ProcessorArchitecture.MSIL;
			}
			return ProcessorArchitecture.MSIL;
		}

		/// <summary>
		/// Each MoveNext reads one cache entry, resolves its file path and records it in the
		/// owner's tables.
		/// </summary>
		private class AssemblyEnumerator : IEnumerator
		{
			public AssemblyEnumerator(GacLocator owner)
			{
				this.owner = owner;
				this.Reset();
			}
			
			public bool MoveNext()
			{
				lock (GacLocator.syncRoot)
				{
					IAssemblyName assemblyName;
					int num = this.assemblyEnum.GetNextAssembly(IntPtr.Zero, out assemblyName, 0);
					// Negative HRESULTs are failures and are raised as exceptions.
					if (num < 0)
					{
						Marshal.ThrowExceptionForHR(num);
					}
					// A null name ends the enumeration, which marks the owner as fully loaded.
					if (assemblyName == null)
					{
						this.owner.isLoaded = true;
						return false;
					}
					var stringBuilder = new StringBuilder(1024);
					// This is an in/out length for the 1024-character buffer passed to
					// GetDisplayName.
					int num2 = 1024;
					num = assemblyName.GetDisplayName(stringBuilder, ref num2, AssemblyNameParts.Everything);
					if (num < 0)
					{
						Marshal.ThrowExceptionForHR(num);
					}
					string text = String.Intern(stringBuilder.ToString());
					AssemblyCacheInfo cacheInfo = default(AssemblyCacheInfo);
					cacheInfo.PathBufferLength = 1024;
					// Preallocates the buffer that the native query writes the assembly path into.
					cacheInfo.CurrentAssemblyPath = new String('\0', cacheInfo.PathBufferLength);
					num = this.cacheStore.QueryAssemblyInfo(0, text, ref cacheInfo);
					// An entry whose info query fails is skipped by recursing to the next entry.
					if (num < 0)
					{
						return this.MoveNext();
					}
					this.current = String.Intern(cacheInfo.CurrentAssemblyPath);
					text = text.ToLower();
					// The architecture is parsed before truncation, because the cut removes the
					// part of the name it is read from.
					ProcessorArchitecture key = ParseArchitecture(text);
					int num3 = text.IndexOf(StringTable2.ReadTextAt13774Len46());
					// The name is cut only when the marker occurs after position 0, so entries
					// that differ only after the marker share one key.
					if (num3 > 0)
					{
						text = text.Substring(0, num3);
					}
					String.Intern(text);
					Hashtable hashtable;
					if (!this.owner.pathsByName.Contains(text))
					{
						hashtable = new Hashtable();
						this.owner.pathsByName[text] = hashtable;
					}
					else
					{
						hashtable = (Hashtable)this.owner.pathsByName[text];
					}
					// A later entry with the same name and architecture overwrites the earlier
					// path.
					hashtable[key] = this.current;
					this.owner.assemblyPaths.Add(this.current);
					if (text.StartsWith(StringTable2.ReadFragment28214Len16()))
					{
						this.owner.systemPaths = hashtable;
					}
					return true;
				}
			}

			/// <summary>
			/// Replaces the owner's tables with empty ones and creates new native cache and
			/// enumeration objects; the constructor calls this, so every new enumerator restarts
			/// the load from scratch.
			/// </summary>
			public void Reset()
			{
				lock (GacLocator.syncRoot)
				{
					this.owner.pathsByName = new Hashtable();
					this.owner.assemblyPaths = new ArrayList();
					using (NativeFusionFactory factory = new NativeFusionFactory())
					{
						int result = factory.CreateAssemblyCache(out this.cacheStore, 0);
						if (result < 0)
						{
							Marshal.ThrowExceptionForHR(result);
						}
						// A success code with a null interface is still treated as an error.
						if (this.cacheStore == null)
						{
							throw new InvalidOperationException(StringTable2.ReadTextAt12936Len84());
						}
						result = factory.CreateAssemblyEnum(out this.assemblyEnum, IntPtr.Zero, null, DisplayOptions.Ordered, IntPtr.Zero);
						if (result < 0)
						{
							Marshal.ThrowExceptionForHR(result);
						}
						if (this.assemblyEnum == null)
						{
							throw new InvalidOperationException(StringTable2.ReadTextAt11288Len102());
						}
					}
				}
			}

			/// <summary>
			/// Holds the path of the last entry read; it is null before the first MoveNext.
			/// </summary>
			public object Current
			{
				get
				{
					return this.current;
				}
			}

			private IAssemblyNameEnum assemblyEnum;

			private IAssemblyCacheStore cacheStore;

			private string current;

			private readonly GacLocator owner;
		}

		/// <summary>
		/// Each GetEnumerator builds a new enumerator, which resets the owner's tables.
		/// </summary>
		private class AssemblyEnumerable : IEnumerable
		{
			public AssemblyEnumerable(GacLocator owner)
			{
				this.owner = owner;
			}

			public IEnumerator GetEnumerator()
			{
				return new GacLocator.AssemblyEnumerator(this.owner);
			}

			private readonly GacLocator owner;
		}
	}
}
