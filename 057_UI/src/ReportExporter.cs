/*
 * Writes the visible contents of grid views to report files the user chooses. Each public method
 * shows a SaveFileDialog with xml and html filters, then passes the path to a private exporter.
 * The exporter writes the view's visible columns and data rows into an XmlReport. For a path
 * ending in ".html", it first writes xml to a temporary file, converts that to html with the
 * memory or performance converter, and deletes the temporary file. The three private exporters
 * share the same xml-writing steps.
 */
using System.IO;
using DevExpress.XtraGrid.Views.Grid;
using System.Windows.Forms;
using ZalriLio.Profiler.Engine;
using ZalriLio.Profiler.Engine.Memory;
using ZalriLio.Profiler.Engine.Performance;

/// <summary>
/// Exports the contents of result grids as xml or html reports
/// </summary>
internal sealed class ReportExporter
{
	/// <summary>
	/// Asks for a file for the objects data and then for the classes data, and saves each as xml or html depending on the file extension
	/// </summary>
	static public void ExportObjectsAndClasses( IProfilerResults results, GridView objectsGridview, GridView classesGridview )
	{
		// The suggested names have no extension, so the chosen filter supplies .xml or .html.
		SaveFileDialog sfd=new SaveFileDialog();
		sfd.InitialDirectory = AppSettings.ResultsDirectory;
		sfd.Filter="Export to xml (*.xml)|*.xml|Export to html (*.html)|*.html";
		sfd.FilterIndex=1;
		sfd.FileName="ANTS Profiler Objects data";
		sfd.Title="Export ANTS Profiler 'All objects' data";

		DialogResult result=sfd.ShowDialog();
		sfd.Dispose();

		// Cancelling the first dialog skips only that export; the second dialog is still shown.
		if (result==DialogResult.OK)
			ExportObjects(results,sfd.FileName,classesGridview);

		SaveFileDialog sfd2=new SaveFileDialog();
		sfd2.InitialDirectory = AppSettings.ResultsDirectory;
		sfd2.Filter="Export to xml (*.xml)|*.xml|Export to html (*.html)|*.html";
		sfd2.FilterIndex=1;
		sfd2.FileName="ANTS Profiler Classes data";
		sfd2.Title="Export ANTS Profiler 'All classes' data";

		DialogResult result2=sfd2.ShowDialog();
		sfd2.Dispose();

		if (result2==DialogResult.OK)
			ExportClasses(results,sfd2.FileName,objectsGridview);
	}
	/// <summary>
	/// Asks for a file and saves the methods data as xml or html depending on the file extension
	/// </summary>
	static public void ExportMethods( IProfilerResults results, GridView methodsGridview )
	{
		SaveFileDialog sfd=new SaveFileDialog();
		sfd.InitialDirectory = AppSettings.ResultsDirectory;
		sfd.Filter="Export to xml (*.xml)|*.xml|Export to html (*.html)|*.html";
		sfd.FilterIndex=1;
		sfd.FileName="ANTS Profiler Methods data";
		sfd.Title="Export ANTS Profiler 'All methods' data";

		DialogResult result=sfd.ShowDialog();
		sfd.Dispose();

		if (result==DialogResult.OK)
			ExportPerformanceResults(results,sfd.FileName,methodsGridview);
	}
	static private void ExportClasses(IProfilerResults results, string filePath,GridView gridview)
	{
		string ext=Path.GetExtension(filePath);
		// The comparison is exact and case-sensitive, so ".HTML" or any other extension takes the
		// xml branch.
		bool needToConvertToHtml = ext==".html";

		if (needToConvertToHtml)
		{
			// GetTempFileName creates an empty file with a .tmp extension, so the recursive call
			// below takes the xml branch and writes into that file.
			string tempFileName=Path.GetTempFileName();
			ExportClasses(results,tempFileName,gridview);
			// The xml is converted into html at the chosen path, then the temporary file is
			// deleted.
			MemoryResults.CreateHtmlReportFromXmlReport(tempFileName,filePath);
			File.Delete(tempFileName);
		}
		else
		{
			// The XmlReport calls follow a fixed nesting: open, a column block, a row block with
			// one BeginRow and EndRow pair per row, then close.
			XmlReport xmlFile=new XmlReport();

			xmlFile.OpenFile(filePath);
			xmlFile.BeginColumns();

			foreach(DevExpress.XtraGrid.Columns.GridColumn column in gridview.VisibleColumns)
			{
				// Column captions, not field names, become the report's headings, in visible
				// order.
				xmlFile.AddColumn(column.Caption);
			}

			xmlFile.EndColumns();


			xmlFile.BeginRows();

			// Rows are read by visible index and mapped to row handles, so they follow the order
			// the view currently shows.
			for(int i=0;i<gridview.DataRowCount;i++)
			{
				xmlFile.BeginRow();
				foreach(DevExpress.XtraGrid.Columns.GridColumn column in gridview.VisibleColumns)
				{
					object val=gridview.GetRowCellValue(gridview.GetRowHandle(i),column);
					// Each value is written as display text through its column's DisplayFormat, so
					// the report matches the formatting shown in the grid.
					string ss = column.DisplayFormat.GetDisplayText(val);
					xmlFile.AddValue(ss);
				}
				xmlFile.EndRow();
			}

			xmlFile.EndRows();
			xmlFile.CloseFile();
		}

	}
	static private void ExportObjects(IProfilerResults results, string filePath,GridView gridview)
	{
		string ext=Path.GetExtension(filePath);
		bool needToConvertToHtml = ext==".html";

		if (needToConvertToHtml)
		{
			string tempFileName=Path.GetTempFileName();
			// Objects data takes the same path as classes: xml into a temporary file, then
			// conversion through MemoryResults.
			ExportObjects(results,tempFileName,gridview);
			MemoryResults.CreateHtmlReportFromXmlReport(tempFileName,filePath);
			File.Delete(tempFileName);
		}
		else
		{
			XmlReport xmlFile=new XmlReport();

			xmlFile.OpenFile(filePath);
			xmlFile.BeginColumns();

			foreach(DevExpress.XtraGrid.Columns.GridColumn column in gridview.VisibleColumns)
			{
				xmlFile.AddColumn(column.Caption);
			}

			xmlFile.EndColumns();


			xmlFile.BeginRows();

			for(int i=0;i<gridview.DataRowCount;i++)
			{
				xmlFile.BeginRow();
				foreach(DevExpress.XtraGrid.Columns.GridColumn column in gridview.VisibleColumns)
				{
					object val=gridview.GetRowCellValue(gridview.GetRowHandle(i),column);
					string ss = column.DisplayFormat.GetDisplayText(val);
					xmlFile.AddValue(ss);
				}
				xmlFile.EndRow();
			}

			xmlFile.EndRows();
			xmlFile.CloseFile();
		}
	}
	static private void ExportPerformanceResults(IProfilerResults results, string filePath,GridView gridview)
	{
		string ext=Path.GetExtension(filePath);
		bool needToConvertToHtml = ext==".html";

		if (needToConvertToHtml)
		{
			string tempFileName=Path.GetTempFileName();
			ExportPerformanceResults(results,tempFileName,gridview);
			// Method data is converted with the PerformanceResults converter rather than
			// MemoryResults.
			PerformanceResults.CreateHtmlReportFromXmlReport(tempFileName,filePath);
			File.Delete(tempFileName);
		}
		else
		{
			XmlReport xmlFile=new XmlReport();

			xmlFile.OpenFile(filePath);
			xmlFile.BeginColumns();

			foreach(DevExpress.XtraGrid.Columns.GridColumn column in gridview.VisibleColumns)
			{
				xmlFile.AddColumn(column.Caption);
			}

			xmlFile.EndColumns();


			xmlFile.BeginRows();

			// The same column and row walk as for classes and objects.
			for(int i=0;i<gridview.DataRowCount;i++)
			{
				xmlFile.BeginRow();
				foreach(DevExpress.XtraGrid.Columns.GridColumn column in gridview.VisibleColumns)
				{
					object val=gridview.GetRowCellValue(gridview.GetRowHandle(i),column);
					string ss = column.DisplayFormat.GetDisplayText(val);
					xmlFile.AddValue(ss);
				}
				xmlFile.EndRow();
			}

			xmlFile.EndRows();
			xmlFile.CloseFile();
		}
	}
}
