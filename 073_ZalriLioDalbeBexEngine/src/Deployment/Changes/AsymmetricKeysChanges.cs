/*
 * Groups the asymmetric-key work planned for one deployment: collections of keys to create, drop
 * and alter, and a dictionary pairing each key with its counterpart. The constructor builds all
 * four empty. The setters are private, so callers fill these instances through the getters and
 * never replace them.
 */
using System.Collections.Generic;

namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    /// <summary>
    /// This class holds the planned changes required to deploy asymmetric keys.
    /// </summary>
    public sealed class AsymmetricKeysChanges
    {
        public AsymmetricKeysChanges(bool caseSensitive)
        {
            AsymmetricKeysToCreate = new AsymmetricKeys(caseSensitive);
            AsymmetricKeysToDrop = new AsymmetricKeys(caseSensitive);
            AsymmetricKeysToAlter = new AsymmetricKeys(caseSensitive);
            // Only the three collections receive caseSensitive. This dictionary uses the default
            // equality comparer of AsymmetricKey.
            AsymmKeyTargets = new Dictionary<AsymmetricKey, AsymmetricKey>();
        }

        public AsymmetricKeys AsymmetricKeysToCreate
        {
            get;
            private set;
        }

        public AsymmetricKeys AsymmetricKeysToDrop
        {
            get;
            private set;
        }

        public AsymmetricKeys AsymmetricKeysToAlter
        {
            get;
            private set;
        }

        public Dictionary<AsymmetricKey, AsymmetricKey> AsymmKeyTargets
        {
            get;
            private set;
        }
    }
}
