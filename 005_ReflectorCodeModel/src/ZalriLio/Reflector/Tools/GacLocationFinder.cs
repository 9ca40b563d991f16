/*
 * Builds a lazily filled index of the global assembly cache and answers path lookups from it. The
 * first lookup, or a full walk of Assemblies, drives AssembliesEnumerator through every fusion
 * cache entry, recording each file path under the lowercased display name minus its processor
 * architecture, in an inner table keyed by architecture. Only when the native enumerator runs out
 * are the finished tables published and the cache marked complete.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using System.Text.RegularExpressions;

namespace ZalriLio.Reflector.Tools
{
    public class GacLocationFinder : IGacLocationFinder
    {
        /// <summary>
        /// Static, so every finder instance serializes on it; Monitor locks are reentrant, which
        /// lets LocateAssembly hold it while CacheAssemblies calls MoveNext.
        /// </summary>
        private static readonly object s_Lock = new object();
        /// <summary>
        /// Maps a lowercased identity without its architecture part to a Hashtable of
        /// ProcessorArchitecture to file path.
        /// </summary>
        private Hashtable m_AssemblyIdentitiesToFilenames;
        private ArrayList m_AllAssemblyFiles;
        /// <summary>
        /// Set only when an enumeration runs to its end; until then lookups trigger a full walk and
        /// Assemblies returns a fresh one.
        /// </summary>
        private bool m_FinishedCacheing;
        private Hashtable m_Mscorlibs = new Hashtable();


        #region IGacLocationFinder Members

        public string LocateAssembly(string assemblyIdentity, ProcessorArchitecture architecture)
        {
            lock (s_Lock)
            {
                // Keys are stored lowercased, so the request is lowered to match; it must also
                // omit the processor architecture part to hit an entry.
                assemblyIdentity = assemblyIdentity.ToLower();
                if (!m_FinishedCacheing) CacheAssemblies();
                if (m_AssemblyIdentitiesToFilenames.Contains(assemblyIdentity))
                {
                    var matches = (Hashtable) m_AssemblyIdentitiesToFilenames[assemblyIdentity];
                    string bestMatch = GetBestMatch(matches, architecture);
                    if (bestMatch != null)
                        return bestMatch;
                }
                // An mscorlib request that found no usable entry, for instance a version absent
                // from the cache, falls back to the mscorlib table recorded during enumeration.
                if (assemblyIdentity.StartsWith("mscorlib"))
                {
                    string bestMatch = GetBestMatch(m_Mscorlibs, architecture);
                    if (bestMatch != null)
                        return bestMatch;
                }
                return null;
            }
        }

        public IEnumerable Assemblies
        {
            get
            {
                // Before caching completes, each call yields a new walk that fills and publishes
                // the tables as a side effect; afterwards the stored list of paths is returned,
                // one per cache entry.
                if (!m_FinishedCacheing)
                    return new AssembliesEnumerable(this);
                return m_AllAssemblyFiles;
            }
        }

        #endregion

        /// <summary>
        /// Preference order is the exact architecture, then MSIL, then the sole entry if there is
        /// just one. Example: a table holding only X86 asked for Amd64 returns the X86 path, while
        /// one holding X86 and Amd64 asked for IA64 returns null.
        /// </summary>
        private static string GetBestMatch(Hashtable matches, ProcessorArchitecture architecture)
        {
            if (matches.Contains(architecture))
                return (string) matches[architecture];
            if (matches.Contains(ProcessorArchitecture.MSIL))
                return (string) matches[ProcessorArchitecture.MSIL];
            if (matches.Count == 1)
            {
                IDictionaryEnumerator enumerator = matches.GetEnumerator();
                enumerator.MoveNext();
                return (string) enumerator.Value;
            }
            return null;
        }

        private void CacheAssemblies()
        {
            IEnumerator enumerator = new AssembliesEnumerable(this).GetEnumerator();
            while (enumerator.MoveNext()) { }
        }

        private static ProcessorArchitecture ArchitectureForIdentity(string fullAssemblyName)
        {
            // Expects lowercased input: '…, processorarchitecture=amd64' gives Amd64, while an
            // unrecognised value or no architecture part gives MSIL.
            Match match = Regex.Match(fullAssemblyName, "processorarchitecture=(\\S*)");
            if (match.Success)
            {
                switch (match.Groups[1].Value)
                {
                    case "x86":
                        return ProcessorArchitecture.X86;
                    case "amd64":
                        return ProcessorArchitecture.Amd64;
                    case "ia64":
                        return ProcessorArchitecture.IA64;
                    case "msil":
                        return ProcessorArchitecture.MSIL;
                    case "none":
                        return ProcessorArchitecture.None;
                }
                return ProcessorArchitecture.MSIL;
            }
            return ProcessorArchitecture.MSIL;
        }

        #region Nested type: AssembliesEnumerable

        private class AssembliesEnumerable : IEnumerable
        {
            private readonly GacLocationFinder m_GacLocationFinder;

            public AssembliesEnumerable(GacLocationFinder gacLocationFinder)
            {
                m_GacLocationFinder = gacLocationFinder;
            }

            public IEnumerator GetEnumerator()
            {
                return new AssembliesEnumerator(m_GacLocationFinder);
            }
        }

        #endregion

        #region Nested type: AssembliesEnumerator

        /// <summary>
        /// Yields GAC file paths one entry at a time while filling its own identity and path
        /// tables.
        /// </summary>
        private class AssembliesEnumerator : IEnumerator
        {
            private readonly GacLocationFinder m_GacLocationFinder;
            private string m_AssemblyPath;
            private IAssemblyCache m_AssemblyCache;
            private IAssemblyEnum m_AssemblyEnum;
            private Hashtable m_OwnIdentitiesToFilenames;
            private ArrayList m_OwnAssemblyFiles;

            public AssembliesEnumerator(GacLocationFinder gacLocationFinder)
            {
                m_GacLocationFinder = gacLocationFinder;
                Reset();
            }

            #region IEnumerator Members

            public bool MoveNext()
            {
                lock (s_Lock)
                {
                    // A negative HRESULT becomes an exception; a null name otherwise marks the end
                    // of the cache.
                    int hr = m_AssemblyEnum.GetNextAssembly(IntPtr.Zero, out IAssemblyName assemblyName, 0);
                    if (hr < 0)
                        Marshal.ThrowExceptionForHR(hr);

                    if (assemblyName == null)
                    {
                        // Reassigning restores this enumerator's tables even if another
                        // enumerator's Reset swapped in empty ones meanwhile.
                        m_GacLocationFinder.m_AssemblyIdentitiesToFilenames = m_OwnIdentitiesToFilenames;
                        m_GacLocationFinder.m_AllAssemblyFiles = m_OwnAssemblyFiles;
                        m_GacLocationFinder.m_FinishedCacheing = true;
                        return false;
                    }

                    // The display name is requested with all parts, including processor
                    // architecture, into a 1024-character buffer whose capacity is passed as its
                    // size.
                    var displayName = new StringBuilder(1024);
                    int displayNameBufferSize = displayName.Capacity;
                    hr = assemblyName.GetDisplayName(displayName, ref displayNameBufferSize,
                                                     AssemblyNameDisplayFlags.ALL);
                    if (hr < 0)
                        Marshal.ThrowExceptionForHR(hr);
                    string assemblyIdentity = string.Intern(displayName.ToString());

                    var assemblyInfo = new AssemblyInfo();
                    assemblyInfo.cchBuf = 1024;
                    assemblyInfo.currentAssemblyPath = new string('\0', assemblyInfo.cchBuf);
                    hr = m_AssemblyCache.QueryAssemblyInfo(0, assemblyIdentity, ref assemblyInfo);

                    // An entry whose info cannot be read is skipped by recursing to the next one;
                    // the reentrant lock lets the nested call proceed.
                    if (hr < 0)
                        return MoveNext();

                    m_AssemblyPath = string.Intern(assemblyInfo.currentAssemblyPath);

                    assemblyIdentity = assemblyIdentity.ToLower();
                    ProcessorArchitecture architectureForIdentity = ArchitectureForIdentity(assemblyIdentity);

                    int lengthOfIdentityWithoutProcessorArchitecture = assemblyIdentity.IndexOf(", processorarchitecture");
                    if (lengthOfIdentityWithoutProcessorArchitecture > 0)
                        assemblyIdentity = assemblyIdentity.Substring(0, lengthOfIdentityWithoutProcessorArchitecture);

                    string.Intern(assemblyIdentity);
                    Hashtable architecturesMap;
                    if (!m_OwnIdentitiesToFilenames.Contains(assemblyIdentity))
                    {
                        architecturesMap = new Hashtable();
                        m_OwnIdentitiesToFilenames[assemblyIdentity] = architecturesMap;
                    }
                    else
                    {
                        architecturesMap =
                            (Hashtable) m_OwnIdentitiesToFilenames[assemblyIdentity];
                    }
                    // A later entry with the same identity and architecture overwrites the earlier
                    // path.
                    architecturesMap[architectureForIdentity] = m_AssemblyPath;

                    m_OwnAssemblyFiles.Add(m_AssemblyPath);

                    // The trailing comma limits this to the exact name mscorlib; each such
                    // identity replaces the previous fallback table.
                    if (assemblyIdentity.StartsWith("mscorlib,"))
                    {
                        m_GacLocationFinder.m_Mscorlibs = architecturesMap;
                    }

                    return true;
                }
            }

            public void Reset()
            {
                lock (s_Lock)
                {
                    m_OwnIdentitiesToFilenames = m_GacLocationFinder.m_AssemblyIdentitiesToFilenames = new Hashtable();
                    m_OwnAssemblyFiles = m_GacLocationFinder.m_AllAssemblyFiles = new ArrayList();

                    // Fusion loads the native library and is disposed once the cache and GAC
                    // enumerator objects are obtained.
                    using (var fusion = new Fusion())
                    {
                        int hr = fusion.CreateAssemblyCache(out m_AssemblyCache, 0);
                        if (hr < 0)
                            Marshal.ThrowExceptionForHR(hr);

                        if (m_AssemblyCache == null)
                            throw new InvalidOperationException("The Global Assembly Cache (GAC) is missing");

                        hr = fusion.CreateAssemblyEnum(out m_AssemblyEnum, IntPtr.Zero, null, AssemblyCacheFlags.GAC, IntPtr.Zero);
                        if (hr < 0)
                            Marshal.ThrowExceptionForHR(hr);

                        if (m_AssemblyEnum == null)
                            throw new InvalidOperationException("The Fusion assembly enumerator could not be created");
                    }
                }
            }

            /// <summary>
            /// Path of the last entry for which MoveNext returned true; null before the first call.
            /// </summary>
            public object Current => m_AssemblyPath;

            #endregion
        }

        #endregion
    }
}
