using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot
{
    /// <summary>
    /// Writes a security policy as <see cref="SecurityPolicyFromSnapshot"/> reads it: its own
    /// settings, its predicates in order, then its extended properties and permissions.
    /// </summary>
    internal static class SecurityPolicyToSnapshot
    {
        internal static void Serialize(SecurityPolicy policy, NullableBinaryWriter writer)
        {
            writer.Write(policy.Owner);
            writer.Write(policy.Name);
            writer.Write(policy.Authorization);
            writer.Write(policy.State);
            writer.Write(policy.NotForReplication);
            writer.Write(policy.SysobjectID);
            writer.Write(policy.SecurityPredicates.Count);
            foreach (var predicate in policy.SecurityPredicates)
            {
                writer.Write(predicate.FunctionName);
                writer.Write(predicate.Arguments);
                writer.Write(predicate.TableName);
                writer.Write((int)predicate.PredicateType);
                writer.Write((int)predicate.BlockDmlOperation);
            }
            policy.ExtendedProperties.Serialize(writer);
            policy.Permissions.Serialize(writer);
        }
    }

    internal static class SecurityPolicyFromSnapshot
    {
        internal static SecurityPolicy FromSnapshot(NullableBinaryReader reader)
        {
            var owner = reader.ReadString();
            var name = reader.ReadString();
            var authorization = reader.ReadString();
            var state = reader.ReadBoolean();
            var notForReplication = reader.ReadBoolean();
            var id = reader.ReadInt32();
            int count = reader.ReadInt32();
            var predicates = new List<SecurityPredicate>(count);
            for (int i = 0; i < count; i++)
            {
                predicates.Add(new SecurityPredicate(reader.ReadString(), reader.ReadString(), reader.ReadString(),
                    (PredicateType)reader.ReadInt32(), (BlockDmlOperation)reader.ReadInt32()));
            }
            var extendedProperties = new ExtendedProperties(reader);
            var permissions = new Permissions(reader);
            return new SecurityPolicy(null, owner, name, authorization, state, notForReplication, predicates, extendedProperties, permissions, id);
        }

        /// <summary>
        /// Snapshots do not store the owning database; it is set, with the parents of the
        /// policy's permissions and properties, once the whole database has been read.
        /// </summary>
        internal static void PatchUpAfterDeserialization(SecurityPolicy policy, Database database)
        {
            policy.Database = database;
            policy.Permissions.PatchUpAfterDeserialization(policy);
            ((IPatchUpAfterDeserialization)policy.ExtendedProperties).PatchUpAfterDeserialization(database);
        }
    }
}
