/*
 * Reads a possibly null security policy collection back from a snapshot stream. The null marker
 * written by SecurityPolicyCollectionExtensions.Serialize is checked for before any collection
 * data is read.
 */
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot
{
    internal static class SecurityPoliciesFromSnapshot
    {
        public static DatabaseObjectCollection<SecurityPolicy> FromSnapshot(NullableBinaryReader reader)
        {
            // PeekChar looks at the next character without consuming it, so a normal collection's
            // header stays in the stream.
            if (reader.PeekChar() == '\uFFFF')
            {
                // The marker must be consumed here, or the next reader would start on it.
                reader.ReadChar();
                return null;
            }

            return SerializableCollection<SecurityPolicy>.ReadCollectionFromSnapshot(
                reader,
                SecurityPolicyFromSnapshot.FromSnapshot,
                (caseSensitive, count) => new DatabaseObjectCollection<SecurityPolicy>(caseSensitive, count),
                (list, item) => list.Add(item));
        }
    }
}
