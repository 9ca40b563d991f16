/*
 * Groups symmetric keys to create, drop and alter, all three built with one caseSensitive flag,
 * plus a key-to-key dictionary that takes no flag and matches keys by SymmetricKey's own equality;
 * Add throws on a repeated key.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    public sealed class SymmetricKeysChanges
    {
        public SymmetricKeys SymmetricKeysToCreate { get; private set; }
        public SymmetricKeys SymmetricKeysToDrop { get; private set; }
        public SymmetricKeys SymmetricKeysToAlter { get; private set; }

        public Dictionary<SymmetricKey, SymmetricKey> SymmKeyTargets { get; private set; }

        public SymmetricKeysChanges(bool caseSensitive)
        {
            SymmetricKeysToCreate = new SymmetricKeys(caseSensitive);
            SymmetricKeysToDrop = new SymmetricKeys(caseSensitive);
            SymmetricKeysToAlter = new SymmetricKeys(caseSensitive);

            SymmKeyTargets = new Dictionary<SymmetricKey, SymmetricKey>();
        }
    }
}
