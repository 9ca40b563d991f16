/*
 * Holds a possibly qualified object name such as [server].[db].[schema].[obj] and resolves it to a
 * candidate on demand. It walks down through server, linked server, database and schema children.
 * The name is split on bracketed dots and filled out to four parts from the owning database's
 * defaults, and the first part selects the local server or a linked one. A weak reference keeps
 * the last resolved candidate only while something else holds it. Unloaded databases or linked
 * servers are skipped unless referenced databases may be cached, in which case blocking forces
 * them to load.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.ExtensionMethods;
using ZalriLio.SqlPrompt.Metadata.CandidateCollections;
using ZalriLio.SqlPrompt.Metadata.Utils;
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SqlPrompt.Cache.Candidates
{
    internal class LazyCandidate
    {
        private readonly bool _cacheReferencedDatabase;
        private readonly IDatabaseCandidate _databaseOwner;
        private readonly string _qualifiedCandidateName;
        /// <summary>
        /// Weak, so a resolved candidate can be collected; it is then resolved again on the next
        /// call.
        /// </summary>
        private WeakReference _cachedCandidate;

        public LazyCandidate(string qualifiedCandidateName, IDatabaseCandidate databaseOwner, bool cacheReferencedDatabase)
        {
            _qualifiedCandidateName = qualifiedCandidateName;
            _databaseOwner = databaseOwner;
            _cacheReferencedDatabase = cacheReferencedDatabase;
        }

        public ICandidate GetCandidate(bool blockUntilResolved = false)
        {
            ICandidate cachedCandidate = GetCachedCandidate();
            if (cachedCandidate != null) return cachedCandidate;
            // An empty name resolves to nothing without walking the tree. A failed resolution is
            // not cached, so it is retried on every call.
            if (string.IsNullOrEmpty(_qualifiedCandidateName)) return null;

            ICandidate candidate = ResolveCandidate(blockUntilResolved);
            if (candidate != null)
                _cachedCandidate = new WeakReference(candidate);
            return candidate;
        }

        public ICandidate GetCachedCandidate()
        {
            if (_cachedCandidate != null && _cachedCandidate.IsAlive)
                return (ICandidate)_cachedCandidate.Target;
            return null;
        }

        private ICandidate ResolveCandidate(bool blockUntilResolved)
        {
            IEnumerable<string> nameParts = GetNameParts();

            IServerCandidate server = _databaseOwner.ServerOwner;
            ICandidate currentOwner = server;
            if (!string.Equals(nameParts.First(), server.Name,
                _databaseOwner.IsCaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
            {
                // Object is on a linked server
                currentOwner = server.LinkedServers[nameParts.First()] ?? server;
            }
            return RecursivelyFindObject(currentOwner, nameParts.Skip(1), blockUntilResolved);
        }

        private ICandidate RecursivelyFindObject(ICandidate currentOwner, IEnumerable<string> names, bool blockUntilResolved)
        {
            if (names.Any())
            {
                // Not found
                if (currentOwner == null) return null;
                // When referenced databases may not be cached, an owner that is not yet loaded
                // ends the search instead of being loaded. Owners that are neither linked servers
                // nor databases always count as loaded.
                if (!_cacheReferencedDatabase && !IsAlreadyCached(currentOwner)) return null;

                if (blockUntilResolved)
                    ForceLoadServerOrDatabase(currentOwner);

                if (currentOwner.Children == null) return null;
                ICandidate nextOwner = currentOwner.Children.Find(names.First());
                return RecursivelyFindObject(nextOwner, names.Skip(1), blockUntilResolved);
            }
            return currentOwner;
        }

        private static void ForceLoadServerOrDatabase(ICandidate currentOwner)
        {
            var server = currentOwner as LinkedServerCandidate;
            var database = currentOwner as IDatabaseCandidate;
            if (server != null)
            {
                server.ForceLoad();
            }
            if (database != null)
            {
                // Passes 30000 as the wait limit; the result is ignored, so the walk continues
                // whether or not loading finished.
                database.WaitForLoad(30000);
            }
        }

        private static bool IsAlreadyCached(ICandidate currentOwner)
        {
            var linkedServer = currentOwner as LinkedServerCandidate;
            var referenceableDb = currentOwner as IDatabaseCandidate;

            if (linkedServer != null && !linkedServer.IsLoaded) return false;
            if (referenceableDb != null && !referenceableDb.IsLoaded) return false;

            return true;
        }

        private IEnumerable<string> GetNameParts()
        {
            // Worked example: [a]..[b] becomes [a].[].[b] and splits into a, empty and b. The
            // server name is added in front, and the empty schema part becomes the default schema,
            // giving server, a, default schema, b.
            var qualifiedNameParts = _qualifiedCandidateName
                .Replace("]...[", "].[].[].[")
                .Replace("]..[", "].[].[")
                .Split(new[] { "].[" }, StringSplitOptions.None)
                .Select(UnqualifyName)
                .ToList();

            // Qualify if necessary
            if (qualifiedNameParts.Count < 2)
                qualifiedNameParts.Insert(0, "dbo");
            if (qualifiedNameParts.Count < 3)
                qualifiedNameParts.Insert(0, _databaseOwner.Name);
            if (qualifiedNameParts.Count < 4)
                qualifiedNameParts.Insert(0, _databaseOwner.ServerOwner.Name);

            // Empty parts count for defaults
            if (string.IsNullOrEmpty(qualifiedNameParts[1]))
                qualifiedNameParts[1] = _databaseOwner.Name;
            if (string.IsNullOrEmpty(qualifiedNameParts[2]))
                qualifiedNameParts[2] = _databaseOwner.DefaultSchema;

            return qualifiedNameParts;
        }

        private string UnqualifyName(string qualifiedName)
        {
            // Names can be qualified with the non-standard [-quote]
            if (qualifiedName.StartsWith("[")) qualifiedName = qualifiedName.Substring(1);
            // Strips one outer bracket pair, then undoes doubled brackets, so [a]]b] becomes a]b.
            if (qualifiedName.EndsWith("]")) qualifiedName = qualifiedName.Substring(0, qualifiedName.Length - 1);
            return qualifiedName.Replace("[[", "[").Replace("]]", "]");
        }
    }
}
