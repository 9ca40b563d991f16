using System.Drawing;
using System.Xml;
using DependencyTracker.Core;

namespace App.Core
{
	internal class ColorGenerator
	{
		private int nextIndex;

		public Color Next
		{
			get
			{
				Color result;
				lock (this)
				{
					// Seven fixed hues, then each full cycle lowers value by 25, starting again at 255
					// before it would drop below zero. Index 9 gives hue
					// 20 and value 230.
					int[] array = new int[7] { 160, 20, 40, 0, 70, 120, 200 };
					int hueIndex = nextIndex % array.Length;
					int cycle = nextIndex / array.Length % (255 / 25 + 1);
					nextIndex++;
					result = HsvColor.ToColor(array[hueIndex], 50, 255 - cycle * 25);
				}
				return result;
			}
		}

		public ColorGenerator()
		{
			Reset();
		}

		public void Reset()
		{
			lock (this)
			{
				nextIndex = 0;
			}
		}

		public void SaveState(XmlTextWriter writer)
		{
			lock (this)
			{
				writer.WriteStartElement("colorGenerator");
				writer.WriteAttributeString("next", nextIndex.ToString());
				writer.WriteEndElement();
			}
		}

		public void LoadState(XmlElement element)
		{
			lock (this)
			{
				string s = new XmlElementReader(element).GetOrAddChild("colorGenerator")["next"];
				// Restores the counter so a reloaded project continues the colour sequence instead
				// of repeating it.
				nextIndex = int.Parse(s);
			}
		}
	}
}
