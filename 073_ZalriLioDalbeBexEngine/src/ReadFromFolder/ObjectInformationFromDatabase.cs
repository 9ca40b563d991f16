using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    /// <summary>
    /// Provides fast lookup between ids and object names using CreateObject objects found in the database. The ids are only unique per object type, since they are sysobject ids.
    /// </summary>
    public class ObjectInformationFromDatabase : IObjectLookup
    {
        /// <summary>
        /// Lookups rather than dictionaries, so duplicate names or ids are kept, not rejected; the
        /// methods below decide how duplicates are treated.
        /// </summary>
        private readonly ILookup<string, int> m_NameToId;
        private readonly ILookup<int, string> m_IdToName;

        /// <summary>
        /// Creates a Lookup for the mapping between ids and names.
        /// </summary>
        /// <param name="collections">Objects extracted from database</param>
        /// <param name="isCaseSensitive">Whether the database is case sensitive or not.</param>
        public ObjectInformationFromDatabase(IEnumerable<INonReadOnlyCollection> collections, bool isCaseSensitive)
        {
            var idFilledObjects = collections.SelectMany(x => x.AsReadOnly())
                                             .OfType<ISysobjectIdentifiable>()
                                             .ToList();

            // Name matching follows the database's case sensitivity, but ids are always compared
            // as plain integers.
            m_NameToId = idFilledObjects.ToLookup(x => x.FullyQualifiedName, ExtensionMethods.DatabaseObjectExtensions.GetIdFromObject, Utils.GetStringComparer(isCaseSensitive));
            m_IdToName = idFilledObjects.ToLookup(ExtensionMethods.DatabaseObjectExtensions.GetIdFromObject, x => x.FullyQualifiedName);
        }

        /// <summary>
        /// Returns whether or not there is an object with the provided name
        /// </summary>
        /// <param name="refName">The fully qualified name of the object</param>
        /// <returns>True if the object is found</returns>
        public bool ContainsName(string refName)
        {
            // Returns true even if the name maps to several ids, so GetSystemObjectId can still
            // throw for that name.
            return m_NameToId.Contains(refName);
        }

        /// <summary>
        /// Returns the id of the named object. Errors if not found or if multiple objects have the same name.
        /// </summary>
        /// <param name="refName">Fully qualified name</param>
        /// <returns>sysobject id of the object</returns>
        public int GetSystemObjectId(string refName)
        {
            // An ILookup returns an empty sequence for a missing key instead of throwing, so case
            // 0 covers names that are not found.
            var idsFound = m_NameToId[refName].ToList();
            switch (idsFound.Count)
            {
                case 0:
                    throw new DalbeBexException("Could not find an object with name " + refName);
                case 1:
                    return idsFound.Single();
                default:
                    throw new DalbeBexException($"Duplicate objects found with name {refName}: found objects with ids: {string.Join(", ", idsFound.Select(x => x.ToString()).ToArray())}");
            }
        }

        /// <summary>
        /// Returns the name of the object with the given id.
        /// </summary>
        /// <param name="id">The sysobject id of the object</param>
        /// <returns>The fully qualified name of the object</returns>
        public string GetObjectName(int id)
        {
            string name;
            if (!TryGetObjectName(id, out name))
            {
                throw new DalbeBexException("Failed to get an object name for id " + id);
            }
            return name;
        }

        /// <summary>
        /// Try to retrieve the object name from the provided sysobject id. Cannot get the name back if there were multiple objects with the same sysobject id.
        /// </summary>
        /// <param name="id">The sysobject id</param>
        /// <param name="name">Output name</param>
        public bool TryGetObjectName(int id, out string name)
        {
            var namesFound = m_IdToName[id].ToList();
            // Both zero and several names give false, so a shared id never resolves to an
            // arbitrary one of its names.
            if (namesFound.Count == 1)
            {
                name = namesFound.Single();
                return true;
            }
            name = null;
            return false;
        }
    }
}
