/*
 * Supplies string values read line by line from a text file in the custom datafiles folder set in
 * the application options. GetList gives the base list generator the file's lines, deduplicated
 * under the column's case rules when Unique is set. GetExpression returns the same lines joined by
 * '|', and GetMessages checks the file before generation. FileName is resolved against the folder
 * on every read, and an empty name falls back to the first .txt file found there.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Text;
using System.Windows.Forms;
using ZalriLio.SQLDataGenerator.Engine;
using ZalriLio.SQLDataGenerator.Engine.Generators;
using ZalriLio.SQLDataGenerator.Engine.Generators.Messages;
using ZalriLio.SQLDataGenerator.Engine.Generators.Static;
using ZalriLio.SQLDataGenerator.Engine.Generators.Support;

namespace ZalriLio.SQLDataGenerator.ExpressionGenerators
{
	[Generator(typeof (string), "Generic", "File List", "Imports values from specified file")]
	public class FileListGenerator : ListGeneratorBase<string>, IGeneratorUI, IGeneratorUIStyle, IErrorsAndWarnings
	{
		private FileListGeneratorUI m_UI;

		public FileListGenerator(GeneratorParameters parameters) : base(parameters)
		{
			// Stores only the default file's name, so the full path is rebuilt from the folder on
			// each use. If the folder has no .txt file this throws, and the generator cannot be
			// created.
			FileName = Path.GetFileName(GetDefaultFilePath());
		}

		[Editor(typeof (System.Windows.Forms.Design.FileNameEditor), typeof (System.Drawing.Design.UITypeEditor))]
		public string FileName { get; set; } = "";

		#region IErrorsAndWarnings Members

		/// <summary>
		/// Runs lazily as an iterator. A missing file yields one Error, and an existing file with
		/// no content yields one Warning. A file holding only line breaks is not reported as empty.
		/// </summary>
		public IEnumerable<GeneratorMessage> GetMessages()
		{
			string file = GetFilePath(FileName);
			if (File.Exists(file))
			{
				using (StreamReader reader = File.OpenText(file))
				{
					if (reader.EndOfStream)
					{
						yield return new Warning("Empty list", string.Format("File {0} is empty", file));
					}
				}
			}
			else
			{
				yield return new Error("File Missing", string.Format("File '{0}' is missing", file));
			}
		}

		#endregion

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UIGeneratorStyle UIGeneratorStyle
		{
			get { return ZalriLio.SQLDataGenerator.Engine.Generators.UIGeneratorStyle.FullPage; }
		}

		public static string GetFilePath(string filename)
		{
			// Only the exact empty string selects the default. A rooted filename makes
			// Path.Combine return it unchanged, so the folder is then ignored.
			if (filename == string.Empty)
			{
				return GetDefaultFilePath();
			}
			return Path.Combine(ApplicationOptions.Options.Value(NamedApplicationOptions.CustomDatafilesFolder) as string, filename);
		}

		public string GetExpression()
		{
			// this is essentially a fake expression, composed of the actual list items separated
			// by the pipe character
			return string.Join("|", ReadAllLines());
		}

		protected override IList<string> GetList()
		{
			return ReadLines();
		}

		private static string GetDefaultFilePath()
		{
			try
			{
				// Any failure here is reported as a GenerationException, including an empty folder
				// that makes index 0 out of range.
				return Directory.GetFiles(ApplicationOptions.Options.Value(NamedApplicationOptions.CustomDatafilesFolder) as string, "*.txt")[0];
			}
			catch (Exception)
			{
				throw new GenerationException("Cannot find default file.");
			}
		}

		private static List<string> RemoveLinesLongerThan(IEnumerable<string> list, int l)
		{
			List<string> ret = new List<string>();
			foreach (string s in list)
			{
				if (s.Length <= l)
				{
					ret.Add(s);
				}
			}
			return ret;
		}

		private static List<string> RemoveDuplicates(IEnumerable<string> list, IEqualityComparer<string> comp)
		{
			Dictionary<string, bool> d = new Dictionary<string, bool>(comp);
			List<string> ret = new List<string>();
			foreach (string s in list)
			{
				// Keeps the first of each equal group in input order. With a case-insensitive
				// comparer, 'Bob','BOB','ann' becomes 'Bob','ann'.
				if (!d.ContainsKey(s))
				{
					ret.Add(s);
					d.Add(s, false);
				}
			}
			return ret;
		}

		private string[] ReadLines()
		{
			string[] list = ReadAllLines();
			if (Unique)
			{
				StringComparer comp = m_Parameters.IsCaseSensitive() ? StringComparer.InvariantCulture : StringComparer.InvariantCultureIgnoreCase;

				list = RemoveDuplicates(list, comp).ToArray();
			}
			return list;
		}

		private string[] ReadAllLines()
		{
			string file = GetFilePath(FileName);
			if (File.Exists(file))
			{
				// Every line becomes a list item, blank lines included. Unlike GetMessages, a
				// missing file here throws instead of producing a message.
				return File.ReadAllLines(file, Encoding.UTF8);
			}
			throw new GenerationException(string.Format("File '{0}' is missing", file));
		}

		#region IGeneratorUI Members

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public UserControl UserControl
		{
			get
			{
				if (m_UI == null)
				{
					// Created once and cached. Either setter drops the cache whatever value is
					// assigned, so the next get builds a new control.
					m_UI = new FileListGeneratorUI(this);
				}
				return (m_UI);
			}
			set { m_UI = null; }
		}

		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public IGeneratorSimpleUI IGeneratorSimpleUI
		{
			get { return UserControl as IGeneratorSimpleUI; }
			set { m_UI = null; }
		}

		#endregion
	}
}
