using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Xml;

namespace App.Core
{
	/// <summary>
	/// The user's application settings (AppHost.Settings): the recent projects, the properties
	/// window's place, the projects folder and the node count past which the slow layouts are
	/// refused. Loaded at the start and saved at the end of AppHost.Main, in Settings.xml beside
	/// the user's default options. Written for this build from its callers; the original class is
	/// in no file.
	/// </summary>
	internal class AppSettings
	{
		public AppSettings()
		{
			MRU = new RecentFileList();
			ProjectsFolder = Environment.GetFolderPath(Environment.SpecialFolder.Personal);
			OrthogonalLayoutDeniedAfterXObjects = 500;
			PropertiesFormSize = new Size(400, 500);
		}

		public RecentFileList MRU { get; private set; }

		public Point PropertiesFormLocation { get; set; }

		public Size PropertiesFormSize { get; set; }

		public string ProjectsFolder { get; set; }

		public int OrthogonalLayoutDeniedAfterXObjects { get; set; }

		private static string FilePath
		{
			get
			{
				string productFolder = "SQL Dependency Tracker " + Assembly.GetExecutingAssembly().GetName().Version.Major.ToString(CultureInfo.InvariantCulture);
				return Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "ZalriLio"), Path.Combine(productFolder, "Settings.xml"));
			}
		}

		/// <summary>Keeps the defaults when there is no settings file yet.</summary>
		public void LoadSettings()
		{
			if (!File.Exists(FilePath))
			{
				return;
			}
			XmlDocument document = new XmlDocument();
			document.Load(FilePath);
			XmlElement root = document.DocumentElement;
			ProjectsFolder = root.GetAttribute("ProjectsFolder");
			OrthogonalLayoutDeniedAfterXObjects = XmlConvert.ToInt32(root.GetAttribute("OrthogonalLayoutDeniedAfterXObjects"));
			PropertiesFormLocation = new Point(XmlConvert.ToInt32(root.GetAttribute("PropertiesFormX")), XmlConvert.ToInt32(root.GetAttribute("PropertiesFormY")));
			PropertiesFormSize = new Size(XmlConvert.ToInt32(root.GetAttribute("PropertiesFormWidth")), XmlConvert.ToInt32(root.GetAttribute("PropertiesFormHeight")));
			List<string> files = new List<string>();
			foreach (XmlElement file in root.GetElementsByTagName("Recent"))
			{
				files.Add(file.InnerText);
			}
			MRU.Set(files);
		}

		public void SaveSettings()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			using (XmlTextWriter writer = new XmlTextWriter(FilePath, System.Text.Encoding.UTF8))
			{
				writer.Formatting = Formatting.Indented;
				writer.WriteStartDocument(true);
				writer.WriteStartElement("Settings");
				writer.WriteAttributeString("ProjectsFolder", ProjectsFolder);
				writer.WriteAttributeString("OrthogonalLayoutDeniedAfterXObjects", XmlConvert.ToString(OrthogonalLayoutDeniedAfterXObjects));
				writer.WriteAttributeString("PropertiesFormX", XmlConvert.ToString(PropertiesFormLocation.X));
				writer.WriteAttributeString("PropertiesFormY", XmlConvert.ToString(PropertiesFormLocation.Y));
				writer.WriteAttributeString("PropertiesFormWidth", XmlConvert.ToString(PropertiesFormSize.Width));
				writer.WriteAttributeString("PropertiesFormHeight", XmlConvert.ToString(PropertiesFormSize.Height));
				foreach (string file in MRU)
				{
					writer.WriteElementString("Recent", file);
				}
				writer.WriteEndElement();
				writer.WriteEndDocument();
			}
		}

		/// <summary>The recently used project files, the latest first.</summary>
		internal class RecentFileList : IEnumerable<string>
		{
			private const int MaxFiles = 8;

			private readonly List<string> files = new List<string>();

			/// <summary>Puts the file first; an earlier entry of the same path (any case) is dropped.</summary>
			public void Add(string fileName)
			{
				files.RemoveAll(file => string.Equals(file, fileName, StringComparison.OrdinalIgnoreCase));
				files.Insert(0, fileName);
				if (files.Count > MaxFiles)
				{
					files.RemoveRange(MaxFiles, files.Count - MaxFiles);
				}
			}

			public void RemoveMissingFiles()
			{
				files.RemoveAll(file => !File.Exists(file));
			}

			internal void Set(IEnumerable<string> fileNames)
			{
				files.Clear();
				files.AddRange(fileNames);
			}

			public IEnumerator<string> GetEnumerator()
			{
				return files.GetEnumerator();
			}

			IEnumerator IEnumerable.GetEnumerator()
			{
				return files.GetEnumerator();
			}
		}
	}
}
