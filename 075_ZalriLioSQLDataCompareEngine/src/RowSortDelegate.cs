/*
 * Declares an int-returning comparison callback over two row bookmarks plus a tag.
 */
namespace ZalriLio.SQLDataCompare.Engine
{
	public delegate int RowSortDelegate(long bookmark1, long bookmark2, object tag);
}
