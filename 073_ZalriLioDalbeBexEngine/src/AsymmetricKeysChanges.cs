/*
 * Holds the pending create, drop and alter sets for asymmetric keys plus a key-to-key map. All
 * four start empty and are filled by other code through the getter-only properties.
 */
using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine.Deployment.Changes;
using ZalriLio.DalbeBex.Engine.Model;

namespace ZalriLio.DalbeBex.Engine
{
    public sealed class AsymmetricKeysChanges
    {
        public AsymmetricKeysChanges(bool caseSensitive)
        {
            AsymmetricKeysToCreate = new AsymmetricKeys(caseSensitive);
            AsymmetricKeysToDrop = new AsymmetricKeys(caseSensitive);
            AsymmetricKeysToAlter = new AsymmetricKeys(caseSensitive);
            // No custom comparer is given, so lookups use AsymmetricKey's own equality rather than
            // the caseSensitive setting.
            AsymmKeyTargets = new Dictionary<AsymmetricKey, AsymmetricKey>();
        }

        public AsymmetricKeys AsymmetricKeysToCreate { get; }
        public AsymmetricKeys AsymmetricKeysToDrop { get; }
        public AsymmetricKeys AsymmetricKeysToAlter { get; }
        public Dictionary<AsymmetricKey, AsymmetricKey> AsymmKeyTargets { get; }
    }
}
