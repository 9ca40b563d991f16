/*
 * Picks the placed label whose location is closest to a given point, by a linear scan.
 */
using App.Geometry;
using GraphAlgorithms;
using App.Maps;


namespace GraphLayout {
	internal class LabelPlacer {
		/// <summary>
		/// Strict comparison keeps the first of tied labels; an empty list returns null.
		/// </summary>
		public static PlacedLabel FindNearest(ObjectLinkedList labels, Point2 point) {
			double bestDistance = double.MaxValue;
			PlacedLabel result = null;
			for ( GraphAlgorithms.ICursor cursor = labels.GetCursor(); cursor.IsValid; cursor.Advance() ) {
				PlacedLabel candidate = (PlacedLabel)cursor.Current;
				double distance = Point2.Distance(point, candidate.Location);
				if ( distance < bestDistance ) {
					bestDistance = distance;
					result = candidate;
				}
			}
			return result;
		}
	}
}
