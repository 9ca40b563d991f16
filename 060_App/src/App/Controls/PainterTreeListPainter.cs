/*
 * Painter that PainterTreeList installs; it overrides nothing, so drawing matches the base
 * TreeListPainter.
 */
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.XtraTreeList;
using ZalriLio.Shared.SQL;

namespace App.Controls;

internal class PainterTreeListPainter : DevExpress.XtraTreeList.Painter.TreeListPainter
{
	public PainterTreeListPainter()
	{
	}
}
