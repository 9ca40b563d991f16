/*
 * A placed label whose owner must be an edge label holder; both constructors only forward to
 * PlacedLabel.
 */
using App.Geometry;

namespace App.Maps {
	internal class EdgePlacedLabel : PlacedLabel {
		public EdgePlacedLabel(Point2 pos, Extent size, object param, IEdgeLabelHolder owner) : base(pos, size, param, owner)
		{
		}

		public EdgePlacedLabel(Point2 pos, Extent size, object param, IEdgeLabelHolder owner, bool @internal) : base(pos, size, param, owner, @internal)
		{
		}
	}
}
