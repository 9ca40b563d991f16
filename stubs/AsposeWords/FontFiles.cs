// Stands in for the font lookup Aspose.Words does when it renders: a PDFsharp font resolver that
// reads the TrueType files of the machine's font folders (the Windows fonts folder, or
// /usr/share/fonts and the other usual folders elsewhere), names each by the family and style in
// its 'name' table, and gives a family it lacks (Arial, Tahoma, Times New Roman on Linux) the
// nearest it has: DejaVu or Liberation, sans or serif.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using PdfSharp.Fonts;

namespace Aspose.Words
{
	internal sealed class FontFiles : IFontResolver
	{
		private static readonly object Lock = new object();
		private static bool _installed;

		// "family|bold|italic" (lower case) -> file
		private readonly Dictionary<string, string> _faces = new Dictionary<string, string>();
		private readonly Dictionary<string, byte[]> _data = new Dictionary<string, byte[]>();

		internal static void Install()
		{
			lock (Lock)
			{
				if (_installed)
					return;
				if (GlobalFontSettings.FontResolver == null)
					GlobalFontSettings.FontResolver = new FontFiles();
				_installed = true;
			}
		}

		private FontFiles()
		{
			string home = Environment.GetEnvironmentVariable("HOME") ?? "";
			var folders = new[] { Environment.GetFolderPath(Environment.SpecialFolder.Fonts), "/usr/share/fonts", "/usr/local/share/fonts",
				Path.Combine(home, ".fonts"), Path.Combine(home, ".local/share/fonts") };
			foreach (var folder in folders.Where(f => f.Length > 0 && Directory.Exists(f)))
				foreach (var file in Directory.EnumerateFiles(folder, "*", SearchOption.AllDirectories)
					.Where(f => f.EndsWith(".ttf", StringComparison.OrdinalIgnoreCase)).OrderBy(f => f, StringComparer.Ordinal))
				{
					string family, style;
					if (!ReadNames(file, out family, out style))
						continue;
					style = style.ToLowerInvariant();
					string key = Key(family, style.Contains("bold"), style.Contains("italic") || style.Contains("oblique"));
					if (!_faces.ContainsKey(key))
						_faces[key] = file;
				}
		}

		private static string Key(string family, bool bold, bool italic)
		{
			return family.ToLowerInvariant() + "|" + bold + "|" + italic;
		}

		public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
		{
			string family = Family(familyName);
			if (family == null)
				return null;
			string file;
			// The wanted face, else one that has part of the style, the rest simulated.
			foreach (var face in new[] { Tuple.Create(bold, italic), Tuple.Create(bold, false), Tuple.Create(false, italic), Tuple.Create(false, false) })
				if (_faces.TryGetValue(Key(family, face.Item1, face.Item2), out file))
					return new FontResolverInfo(file, bold && !face.Item1, italic && !face.Item2);
			return null;
		}

		private string Family(string name)
		{
			if (_faces.ContainsKey(Key(name, false, false)))
				return name;
			string lower = name.ToLowerInvariant();
			bool serif = (lower.Contains("times") || lower.Contains("serif") || lower.Contains("georgia")) && !lower.Contains("sans");
			var near = serif ? new[] { "DejaVu Serif", "Liberation Serif" } : new[] { "DejaVu Sans", "Liberation Sans", "Arial" };
			return near.FirstOrDefault(f => _faces.ContainsKey(Key(f, false, false)))
				?? _faces.Keys.Where(k => k.EndsWith("|False|False")).Select(k => k.Substring(0, k.IndexOf('|'))).FirstOrDefault();
		}

		public byte[] GetFont(string faceName)
		{
			lock (_data)
			{
				byte[] data;
				if (!_data.TryGetValue(faceName, out data))
					_data[faceName] = data = File.ReadAllBytes(faceName);
				return data;
			}
		}

		/// <summary>The family (name 1) and style (name 2) from a TrueType file's 'name' table,
		/// the Windows English names first.</summary>
		private static bool ReadNames(string file, out string family, out string style)
		{
			family = style = null;
			try
			{
				var data = File.ReadAllBytes(file);
				int tables = U16(data, 4);
				int name = -1;
				for (int i = 0; i < tables; i++)
					if (Encoding.ASCII.GetString(data, 12 + 16 * i, 4) == "name")
						name = (int)U32(data, 12 + 16 * i + 8);
				if (name < 0)
					return false;
				int count = U16(data, name + 2), strings = name + U16(data, name + 4);
				int familyRank = 0, styleRank = 0;
				for (int i = 0; i < count; i++)
				{
					int record = name + 6 + 12 * i;
					int platform = U16(data, record), language = U16(data, record + 4), id = U16(data, record + 6);
					int length = U16(data, record + 8), offset = strings + U16(data, record + 10);
					if ((id != 1 && id != 2) || (platform != 3 && platform != 1))
						continue;
					int rank = platform == 3 ? (language == 0x409 ? 3 : 2) : 1;
					string text = platform == 3 ? Encoding.BigEndianUnicode.GetString(data, offset, length) : Encoding.GetEncoding(28591).GetString(data, offset, length);
					if (id == 1 && rank > familyRank) { family = text; familyRank = rank; }
					if (id == 2 && rank > styleRank) { style = text; styleRank = rank; }
				}
				return family != null && style != null;
			}
			catch (Exception)
			{
				return false;
			}
		}

		private static int U16(byte[] data, int at) { return (data[at] << 8) | data[at + 1]; }

		private static uint U32(byte[] data, int at) { return (uint)((data[at] << 24) | (data[at + 1] << 16) | (data[at + 2] << 8) | data[at + 3]); }
	}
}
