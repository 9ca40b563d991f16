// Stands in for DevExpress's painter of a column header's sort glyph (DevExpress.Utils.Drawing);
// callers only test a header element's painter against this type.
namespace DevExpress.Utils.Drawing
{
    public class SortedShapeObjectPainter : ObjectPainter { }
}
