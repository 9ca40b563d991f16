/*
 * Prints a list of strings as a one-column DevExpress report, one table row per string.
 * PassParameters wraps each string in a Wrapper, makes the wrapped list the data source, then
 * binds the single table cell to each item's Text, so the Detail band repeats once per string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;

using System.ComponentModel;
using DevExpress.XtraReports.UI;

namespace ZalriLio.SQLDataGenerator.UI.Forms.GenerationReport
{
	public class SubReport : XtraReport
	{
		#region Private Fields
		private IContainer components;
		private DetailBand Detail;
		private XRTable xrTable1;
		private XRTableRow xrTableRow1;
		private XRTableCell xrTableCell1;
		private TopMarginBand topMarginBand1;
		private BottomMarginBand bottomMarginBand1;
		#endregion // Private Fields
		#region Construction and Destruction
		public SubReport()
		{
			InitializeComponent();
		}
		#endregion // Construction and Destruction
		#region Public Methods

		public void CreateDataBindings()
		{
			// Relies on DataSource already being set, which PassParameters does just before
			// calling this.
			xrTableCell1.DataBindings.Add("Text", this.DataSource, "Text");
		}
	
		
		internal void PassParameters(object p)
		{
			// Any argument that is not a List<string>, null included, leaves the report unchanged.
			var list = p as List<string>;
			if(list != null)
			{
				ArrayList arrayList = new ArrayList();
				foreach (var entry in list)
				{
					arrayList.Add(new Wrapper(entry));
				}
				
				DataSource = arrayList;
				CreateDataBindings();
			}
		}
		#endregion // Public Methods
		#region Protected Methods
		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing && components != null )
				components.Dispose();
			base.Dispose( disposing );
		}
		#endregion // Protected Methods
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			Detail = new DetailBand();
			xrTable1 = new XRTable();
			xrTableRow1 = new XRTableRow();
			xrTableCell1 = new XRTableCell();
			topMarginBand1 = new TopMarginBand();
			bottomMarginBand1 = new BottomMarginBand();
			((ISupportInitialize)(xrTable1)).BeginInit();
			((ISupportInitialize)(this)).BeginInit();
			//
			// Detail
			//
			Detail.Controls.AddRange(new XRControl[] {
															xrTable1});
			Detail.HeightF = 20F;
			Detail.Name = "Detail";
			Detail.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			Detail.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			//
			// xrTable1
			//
			xrTable1.AnchorVertical = DevExpress.XtraReports.UI.VerticalAnchorStyles.Top;
			xrTable1.LocationFloat = new DevExpress.Utils.PointFloat(0F, 0F);
			xrTable1.Name = "xrTable1";
			xrTable1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			xrTable1.Rows.AddRange(new XRTableRow[] {
															xrTableRow1});
			xrTable1.SizeF = new System.Drawing.SizeF(633F, 20F);
			xrTable1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			//
			// xrTableRow1
			//
			xrTableRow1.Cells.AddRange(new XRTableCell[] {
															 xrTableCell1});
			xrTableRow1.Name = "xrTableRow1";
			xrTableRow1.Padding = new DevExpress.XtraPrinting.PaddingInfo(0, 0, 0, 0, 100F);
			xrTableRow1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			xrTableRow1.Weight = 1;
			//
			// xrTableCell1
			//
			xrTableCell1.CanGrow = true;
			xrTableCell1.Name = "xrTableCell1";
			xrTableCell1.Padding = new DevExpress.XtraPrinting.PaddingInfo(2, 2, 0, 0, 100F);
			xrTableCell1.Text = "xrTableCell1";
			xrTableCell1.TextAlignment = DevExpress.XtraPrinting.TextAlignment.TopLeft;
			xrTableCell1.Weight = 1;
			xrTableCell1.WordWrap = true;
			((XRLabel)(xrTableCell1)).Multiline = true;
			//
			// topMarginBand1
			//
			topMarginBand1.Name = "topMarginBand1";
			//
			// bottomMarginBand1
			//
			bottomMarginBand1.Name = "bottomMarginBand1";
			//
			// SubReport
			//
			Bands.AddRange(new Band[] {
										  Detail,
										  topMarginBand1,
										  bottomMarginBand1});
			Version = "13.2";
			((ISupportInitialize)(xrTable1)).EndInit();
			((ISupportInitialize)(this)).EndInit();
		}
		#endregion // Component Designer generated code

	}

	/// <summary>
	/// Gives each string a Text property, because a bare string has no member named "Text" for the
	/// cell binding to read.
	/// </summary>
	public class Wrapper
	{
		public Wrapper(string text)
		{
			Text = text;
		}
		
		public string Text { get; }
	}
}
