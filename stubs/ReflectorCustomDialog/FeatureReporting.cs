// Stands in for the feature usage reporting service of the assembly browser: the code reports
// which features it uses by number; here the counts are kept in memory, nothing is sent.
using System;
using System.Collections.Generic;

namespace ReflectorCustomDialog.FeatureReporting
{
    public enum UsedFeatureId : uint
    {
        TabNavigationBackButtonTreeViewContextMenu = 1,
        TabNavigationForwardButtonTreeViewContextMenu = 2,
    }

    public enum Features : uint
    {
        GoToPropertyType = 1,
        SelectAResource = 2,
        SaveResource = 3,
    }

    public static class ReflectorUsageReporter
    {
        private static readonly Dictionary<uint, int> counts = new Dictionary<uint, int>();

        public static void FeatureUsed(uint featureId)
        {
            lock (counts)
            {
                int count;
                counts.TryGetValue(featureId, out count);
                counts[featureId] = count + 1;
            }
        }

        public static void FeatureUsed(UsedFeatureId featureId)
        {
            FeatureUsed((uint)featureId);
        }
    }
}

namespace Annotations
{
    /// <summary>
    /// Marks a method as the entry of a feature whose use is reported.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Constructor | AttributeTargets.Property, AllowMultiple = false)]
    public sealed class FeatureUsageAttribute : Attribute
    {
    }
}
