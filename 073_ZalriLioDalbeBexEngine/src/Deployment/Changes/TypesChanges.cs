/*
 * Holds user-defined types to drop and to create, plus a set of type names to rebuild, and fits
 * them to IDatabaseObjectChanges<UserDefinedType>. The drop and create getters return this
 * instance's own collections, while the rebuild and targets getters return static objects shared
 * by every TypesChanges.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class TypesChanges : IDatabaseObjectChanges<UserDefinedType>
    {
        public TypesChanges(bool caseSensitive)
        {
            TypesToDrop = new UserDefinedTypes(caseSensitive);
            TypesToCreate = new UserDefinedTypes(caseSensitive);
            // Stores names rather than UserDefinedType objects; Utils.GetStringComparer picks the
            // string comparer from the same flag.
            TypesToRebuild = new HashSet<string>(Utils.GetStringComparer(caseSensitive));
        }

        public static UserDefinedTypes UnusedTypesToRebuild = new UserDefinedTypes(false); //Types never need to be rebuilt so the casesensitivity doesn't matter.
        public static Dictionary<UserDefinedType, UserDefinedType> UnusedTypeTargets = new Dictionary<UserDefinedType, UserDefinedType>(); 

        public UserDefinedTypes TypesToDrop { get; private set; }
        public UserDefinedTypes TypesToCreate { get; private set; }
        public HashSet<string> TypesToRebuild { get; private set; }

        public KeyedCollection<UserDefinedType> GetObjectsToDrop()
        {
            return TypesToDrop;
        }

        public KeyedCollection<UserDefinedType> GetObjectsToCreate()
        {
            return TypesToCreate;
        }

        /// <summary>
        /// Returns the shared static collection and never TypesToRebuild, because that set holds
        /// strings rather than UserDefinedType objects.
        /// </summary>
        public KeyedCollection<UserDefinedType> GetObjectsToRebuild()
        {
            return UnusedTypesToRebuild;
        }

        public Dictionary<UserDefinedType, UserDefinedType> GetTargets()
        {
            return UnusedTypeTargets;
        }
    }
}
