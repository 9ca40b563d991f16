// Stands in for Aspose.Words.Saving (a paid library no registry here serves): the PDF save
// options the export sets, which say at what outline level bookmarks appear in the PDF.
namespace Aspose.Words.Saving
{
	public class PdfSaveOptions
	{
		public OutlineOptions OutlineOptions { get; } = new OutlineOptions();
	}

	public class OutlineOptions
	{
		/// <summary>0 (the default) leaves bookmarks out of the PDF outline; 1 puts each at its top level.</summary>
		public int DefaultBookmarksOutlineLevel { get; set; }
	}
}
