/*
 * Composite force whose children for a vertex are the list stored for its node in a graph data
 * provider chosen by the subclass.
 */
namespace GraphLayout {
	using Collections;
	using App.Maps;
	using GraphAlgorithms;
	internal abstract class PropertyDrivenForce : CompositeForce {
		protected abstract ITypedAccessor GetKeyedProperty(LayoutGraph graph);

		protected override IObjectList GetChildren(IVertex vertex, SimulationContext context) {
			LayoutGraph graph;
			ITypedAccessor dataProvider;
			IObjectList forcesMap;
			graph = context.Layout.GetBox();
			dataProvider = this.GetKeyedProperty(graph);
			if ((dataProvider == null)) {
				// A missing provider or entry gives the empty list, which CompositeForce skips; a
				// stored value that is not an IObjectList throws on the cast.
				return CollectionUtils.EmptyList;
			}

			forcesMap = (IObjectList)dataProvider.GetValue(vertex.GetNode());
			if ((forcesMap == null)) {
				return CollectionUtils.EmptyList;
			}

			return forcesMap;
		}
	}
}
