/*
 * Reads the font stored for one font-and-colour category in the Visual Studio storage service and
 * turns it into a System.Drawing Font. It falls back to 10-point generic monospace when the lookup
 * fails or the face is rejected.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using Microsoft.VisualStudio.Shell.Interop;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;

namespace ZalriLio.SQLPrompt.CommonUI
{
	public sealed class FontManager
	{
		private readonly Guid _category;
		private readonly IVsFontAndColorStorage _storage;

		public FontManager(Guid fontAndColorCategory, IDteAddinServices services)
		{
			_category = fontAndColorCategory;
			_storage = (IVsFontAndColorStorage) services.GetService(typeof (SVsFontAndColorStorage), typeof (IVsFontAndColorStorage));
		}

		public Font GetFont()
		{
			// Copied to a local because OpenCategory takes the GUID by ref and the field is
			// readonly.
			var fontAndColorCategory = _category;
			_storage.OpenCategory(ref fontAndColorCategory, 0);
			var logFontW = new LOGFONTW[1];
			var fontInfo = new FontInfo[1];
			// A non-zero HRESULT is treated as failure.
			if (_storage.GetFont(logFontW, fontInfo) != 0)
			{
				Debug.WriteLine("Unable to determine editor font from IVsFontAndColorStorage. Falling back to default.");
				return new Font(FontFamily.GenericMonospace, 10);
			}

			try
			{
				// FromLogFont throws ArgumentException for a face it cannot use, which the catch
				// turns into the fallback.
				return Font.FromLogFont(logFontW[0]);
			}
			catch (ArgumentException)
			{
				Debug.WriteLine("This font ({0}) is not valid. Falling back to default.", logFontW.FirstOrDefault().lfFaceName);
				return new Font(FontFamily.GenericMonospace, 10);
			}
		}
	}
}
