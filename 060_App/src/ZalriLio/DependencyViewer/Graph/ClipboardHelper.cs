using System.Drawing.Imaging;
using System.Windows.Forms;

namespace ZalriLio.DependencyViewer.Graph
{
	/// <summary>
	/// Puts a rendered diagram on the clipboard as an enhanced metafile, for GraphPanel's copy
	/// commands.
	/// </summary>
	internal static class ClipboardHelper
	{
		internal static void CopyMetafile(Control owner, Metafile metafile)
		{
			if (metafile == null)
			{
				return;
			}
			Clipboard.SetDataObject(new DataObject(DataFormats.EnhancedMetafile, metafile), true);
		}
	}
}
