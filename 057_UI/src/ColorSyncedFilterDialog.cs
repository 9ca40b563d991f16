/*
 * Adjusts the grid's custom filter dialog. It titles the window after the column caption and sets
 * the two value editors and piFirst and piSecond to the system window colour. Whenever the back
 * colour of piFirst or piSecond changes, a handler sets it back.
 */
using DevExpress.XtraGrid.Columns;
using DevExpress.XtraGrid.Filter;
using System;
using System.Drawing;
using System.Windows.Forms;

internal sealed class ColorSyncedFilterDialog : FilterCustomDialog
{
	public ColorSyncedFilterDialog (GridColumn column,bool setFilterValue) : base(column, setFilterValue)
	{
		this.Text="Custom filter for "+column.Caption;


		// These lookups depend on the base dialog's control layout: the fifth and sixth children
		// of its third top-level control. A different layout makes the as casts yield null, and
		// the next lines throw.
		DevExpress.XtraEditors.TextEdit textBox1=(base.Controls[2].Controls[4] as DevExpress.XtraEditors.TextEdit);
		DevExpress.XtraEditors.TextEdit textBox2=(base.Controls[2].Controls[5] as DevExpress.XtraEditors.TextEdit);
		textBox1.BackColor=SystemColors.Window;
		textBox2.BackColor=SystemColors.Window;
		piFirst.BackColor=SystemColors.Window;
		piSecond.BackColor=SystemColors.Window;
		// Each handler writes SystemColors.Window back after any change to the back colour, so
		// both stay at that colour.
		piFirst.BackColorChanged+=new EventHandler(CustomFilter_BackColorChanged);
		piSecond.BackColorChanged+=new EventHandler(CustomFilter2_BackColorChanged);

	}

	private void CustomFilter_BackColorChanged(object sender, EventArgs e)
	{
		piFirst.BackColor=SystemColors.Window;
	}

	private void CustomFilter2_BackColorChanged(object sender, EventArgs e)
	{
		piSecond.BackColor=SystemColors.Window;
	}
}
