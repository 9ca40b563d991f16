using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder
{
    /// <summary>
    /// Provides fast lookup between ids and object names using CreateObject objects. The ids are only unique per object type, since they are sysobject ids.
    /// Can also use SystemObjects
    /// </summary>
    public class ObjectInformationFromDictionary : IObjectLookup
    {
        private readonly Dictionary<string, int> m_ObjectNames;
        private readonly Dictionary<int, string> m_ObjectIDs;
        /// <param name="isCaseSensitive">Whether the names are case sensitive or not.</param>
        public ObjectInformationFromDictionary(bool isCaseSensitive)
        {
            m_ObjectNames = new Dictionary<string, int>(Utils.GetStringComparer(isCaseSensitive));
            m_ObjectIDs = new Dictionary<int, string>();
        }

        /// <summary>
        /// Used for adding another mapping
        /// </summary>
        /// <param name="fullyQualifiedName">The full name of the object including the schema or owner</param>
        /// <param name="sysobjectID">The id of the sysobject</param>
        public void AddMapping(string fullyQualifiedName, int sysobjectID)
        {
            // The duplicate check runs before either Add, so a duplicate name leaves both
            // dictionaries unchanged.
            DuplicateObjectNameException.ThrowIfDuplicateName(fullyQualifiedName, m_ObjectNames, "object");
            m_ObjectNames.Add(fullyQualifiedName, sysobjectID);
            // Unlike the database lookup, a repeated id throws here, after the name has already
            // been added to m_ObjectNames.
            m_ObjectIDs.Add(sysobjectID, fullyQualifiedName);
        }

        /// <summary>
        /// Returns whether or not the mapping dictionary contains the provided name
        /// </summary>
        /// <param name="refName">The name to search for</param>
        /// <returns>True if found, false otherwise</returns>
        public bool ContainsName(string refName)
        {
            return m_ObjectNames.ContainsKey(refName);
        }

        /// <summary>
        /// Gets the id of the given object name
        /// </summary>
        /// <param name="refName">Fully qualified name of an object</param>
        /// <returns>The sysobject id of the object with that name</returns>
        public int GetSystemObjectId(string refName)
        {
            int id;
            var response = m_ObjectNames.TryGetValue(refName, out id);
            if (response == false)
            {
                throw new DalbeBexException("Could not find an object with name " + refName);
            }
            return id;
        }

        /// <summary>
        /// Gets the name of the object with the given id
        /// </summary>
        /// <param name="id">The sysobject id of the object</param>
        /// <returns>The fully qualified name of the object</returns>
        public string GetObjectName(int id)
        {
            string name;
            var response = m_ObjectIDs.TryGetValue(id, out name);
            if (response == false)
            {
                throw new DalbeBexException("Failed to get an object name for id " + id);
            }
            return name;
        }

        public bool TryGetObjectName(int id, out string name)
        {
            return m_ObjectIDs.TryGetValue(id, out name);
        }
    }
}
