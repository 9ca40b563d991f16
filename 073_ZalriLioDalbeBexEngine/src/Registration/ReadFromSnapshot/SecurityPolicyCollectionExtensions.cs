/*
 * Extension that writes a security policy collection to a snapshot stream, including its case
 * sensitivity and count, with each policy serialized by SecurityPolicyToSnapshot. A null
 * collection is written as a single marker character instead.
 */
using System;
using System.Linq;
using ZalriLio.DalbeBex.Engine.Model.DatabaseObjects.Security.SecurityPolicies;

namespace ZalriLio.DalbeBex.Engine.Registration.ReadFromSnapshot
{
    public static class SecurityPolicyCollectionExtensions
    {
        public static void Serialize(this DatabaseObjectCollection<SecurityPolicy> securityPolicies, NullableBinaryWriter writer)
        {
            if (securityPolicies != null)
            {
                SerializableCollection<SecurityPolicy>.WriteCollectionToSnapshot(
                    writer,
                    securityPolicies,
                    securityPolicies.CaseSensitive,
                    securityPolicies.Count,
                    (w, policy) =>
                        {
                            SecurityPolicyToSnapshot.Serialize(policy, w);
                        });
            }
            else
            {
                // SecurityPoliciesFromSnapshot peeks for this exact character to return null, so
                // both sides must use the same value.
                writer.Write('\uFFFF');
            }
        }
    }
}
