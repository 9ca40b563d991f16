/*
 * Supplies the data provider that the graph holds under a fixed string key as the per-node
 * property source of PropertyDrivenForce; the key is set once in the static constructor.
 */
using GraphAlgorithms;
using App.Maps;

namespace GraphLayout
{
    internal class NodeSpecificForceKeyProvider : PropertyDrivenForce
    {
        protected override ITypedAccessor GetKeyedProperty(LayoutGraph graph)
        {
            return graph.GetDataProvider(NodeSpecificForceKeyProvider.NodeSpecificForceCalculatorsKey);
        }

        internal static readonly object NodeSpecificForceCalculatorsKey;

        public NodeSpecificForceKeyProvider()
        {
        }

        static NodeSpecificForceKeyProvider()
        {
            NodeSpecificForceCalculatorsKey = "DP_KEY_NODE_SPECIFIC_FORCE_CALCULATORS";
        }
    }
}
