/*
 * A RouteGroup for one node label whose Apply fills items. An active group holds the single label
 * the model positions from the current parameter, or from the model's default when none is set. An
 * inactive group holds every candidate the model offers for the node.
 */
namespace GraphLayout {
	internal class NodeLabelPlacement : RouteGroup {
		internal App.Maps.ILabelHolder label;

		public NodeLabelPlacement(int kind, App.Maps.ILabelHolder label)
			: base(kind) {
			priority = 0;
			this.label = label;
		}

		public override void Apply(App.Maps.LayoutGraph graph) {
			App.Maps.IEdgeLabelModel model = label.LabelModel;
			object parameter = label.ModelParameter;
			GraphAlgorithms.Vertex node = graph.GetNodeOfLabel(label);
			if ( Active ) {
				if ( model != null ) {
					if ( parameter == null ) {
						parameter = model.DefaultParameter;
					}
					App.Geometry.Point2 position = model.GetPosition(label.Box, graph.GetNodeLayout(node), parameter);
					App.Maps.OwnedLabel placed = new App.Maps.OwnedLabel(position, label.Box, parameter, label);
					items = new GraphAlgorithms.ObjectLinkedList();
					items.Add(placed);
				} else {
					// A null model is only logged, and items stay as they were.
					Algorithms.Logger.ErrorLine("Label Model null !");
				}
			} else {
				if ( model != null ) {
					items = model.GetCandidates(label, graph.GetNodeLayout(node));
				} else {
					Algorithms.Logger.ErrorLine("Label Model null !");
				}
			}
		}

		public override void Reset() {
			label.ModelParameter = label.LabelModel.DefaultParameter;
		}

		public override string ToString() {
			return label.ToString();
		}
	}
}
