/*
 * Maps items to energy states by casting them straight to Vertex or Edge, so any other item type
 * throws InvalidCastException.
 */
namespace GraphLayout {
	using GraphAlgorithms;
	internal class DirectGraphAdapter : AnimationBase {
		public override EnergyModel.NodeEnergy GetEndHandle(EnergyModel model, object item) {
			return model.GetNodeState((Vertex)item);
		}

		public override EnergyModel.EdgeEnergy GetStartHandle(EnergyModel model, object item) {
			return model.GetEdgeState((Edge)item);
		}
	}
}
