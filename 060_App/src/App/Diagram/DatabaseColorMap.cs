using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Xml;
using App.Core;
using ZalriLio.DependencyViewer.Engine;

namespace App.Diagram
{
	/// <summary>
	/// The diagram's colour for each database, by server and database name. A database seen for the
	/// first time takes the generator's next colour; the colours and the generator's place are saved
	/// with the diagram.
	/// </summary>
	internal class DatabaseColorMap
	{
		private readonly ColorGenerator generator = new ColorGenerator();

		private readonly Dictionary<string, Color> colors = new Dictionary<string, Color>(StringComparer.OrdinalIgnoreCase);

		public event EventHandler<DatabaseColorChangedEventArgs> ColorChanged;

		public Color this[IDatabase database]
		{
			get
			{
				string key = KeyOf(database);
				lock (colors)
				{
					Color color;
					if (!colors.TryGetValue(key, out color))
					{
						color = generator.Next;
						colors.Add(key, color);
					}
					return color;
				}
			}
			set
			{
				lock (colors)
				{
					colors[KeyOf(database)] = value;
				}
				ColorChanged?.Invoke(this, new DatabaseColorChangedEventArgs());
			}
		}

		private static string KeyOf(IDatabase database)
		{
			string server = database.Server == null ? string.Empty : database.Server.Name;
			return server + "\n" + database.Name;
		}

		public void WriteXml(XmlTextWriter writer)
		{
			generator.SaveState(writer);
			lock (colors)
			{
				foreach (KeyValuePair<string, Color> entry in colors)
				{
					string[] names = entry.Key.Split('\n');
					writer.WriteStartElement("databaseColor");
					writer.WriteAttributeString("server", names[0]);
					writer.WriteAttributeString("database", names[1]);
					writer.WriteAttributeString("color", entry.Value.ToArgb().ToString(CultureInfo.InvariantCulture));
					writer.WriteEndElement();
				}
			}
		}

		public void ReadXml(XmlElement element)
		{
			lock (colors)
			{
				colors.Clear();
				generator.Reset();
				if (element["colorGenerator"] != null)
				{
					generator.LoadState(element);
				}
				foreach (XmlNode node in element.ChildNodes)
				{
					XmlElement entry = node as XmlElement;
					if (entry != null && entry.Name == "databaseColor")
					{
						colors[entry.GetAttribute("server") + "\n" + entry.GetAttribute("database")] =
							Color.FromArgb(int.Parse(entry.GetAttribute("color"), CultureInfo.InvariantCulture));
					}
				}
			}
			ColorChanged?.Invoke(this, new DatabaseColorChangedEventArgs());
		}
	}
}
