/*
 * Subclasses the DevExpress TreeList only to swap in PainterTreeListPainter as its painter.
 * Otherwise it behaves as the base control.
 */
using System.Windows.Forms;
using DevExpress.Utils;
using DevExpress.Utils.Menu;
using DevExpress.XtraTreeList;
using ZalriLio.Shared.Controls;
using ZalriLio.Shared.Controls.SQL;
using ZalriLio.Shared.SQL;

namespace App.Controls;

internal class PainterTreeList : DevExpress.XtraTreeList.TreeList
{
	/// <summary>
	/// The base TreeList calls this to get its painter, and each call returns a new instance.
	/// </summary>
	protected override DevExpress.XtraTreeList.Painter.TreeListPainter CreatePainter()
	{
		return new PainterTreeListPainter();
	}

	public PainterTreeList()
		: base()
	{
	}
}
