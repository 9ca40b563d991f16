/*
 * A list of ServerDatabasePair entries that can be saved and read back through
 * ISerializeFormatter, with value equality. Serialize and Deserialize both register the pair type
 * and the name "ServerFilterList", then write or read the whole list under that name, so both
 * sides must use the same name. Version is fixed at 1, and Deserialize ignores versionId.
 */
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Legacy.Serialization;
using ZalriLio.SQLPrompt.Utilities;

namespace ZalriLio.SqlPrompt.Metadata.Options
{
    [DoNotObfuscateType]
    public class ServerFilterList : List<ServerDatabasePair>, IZalriLioSerializable
    {
        private const string c_TypeName = "ServerFilterList";

        public ServerFilterList() { }
        public ServerFilterList(IEnumerable<ServerDatabasePair> collection)
            : base(collection)
        { }

        public int Version
        {
            get { return 1; }
        }

        public bool Deserialize(int versionId, ISerializeFormatter formatter)
        {
            AddTypes(formatter);

            var serverDatabaseList = formatter.ReadList<ServerDatabasePair>(c_TypeName);
            // Entries that are read are appended to whatever the list already holds, and the
            // method returns true in every case.
            AddRange(serverDatabaseList);

            return true;
        }

        public void Serialize(ISerializeFormatter formatter)
        {
            AddTypes(formatter);

            formatter.Write<ServerDatabasePair>(c_TypeName, this);
        }

        private void AddTypes(ISerializeFormatter formatter)
        {
            formatter.AddType(typeof(ServerDatabasePair).Name, typeof(ServerDatabasePair));
            formatter.AddType(c_TypeName, typeof(IList<ServerDatabasePair>));
        }

        protected bool Equals(ServerFilterList other)
        {
            // Two lists are equal when they have the same count and each pair equals its
            // counterpart in the same position.
            return this.SequenceEqual(other);
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj)) return false;
            if (ReferenceEquals(this, obj)) return true;
            if (obj.GetType() != this.GetType()) return false;
            return Equals((ServerFilterList) obj);
        }

        public override int GetHashCode()
        {
            // A constant hash stays consistent with the order-based equality even as the list's
            // contents change.
            return 0; // Always put all our eggs in the one basket, because this list is considered a value type.
        }
        
        public static bool operator ==(ServerFilterList left, ServerFilterList right)
        {
            // Calls the static object.Equals, so two nulls are equal, a single null is not, and
            // otherwise the overridden Equals runs.
            return Equals(left, right);
        }

        public static bool operator !=(ServerFilterList left, ServerFilterList right)
        {
            return !Equals(left, right);
        }
    }
}
