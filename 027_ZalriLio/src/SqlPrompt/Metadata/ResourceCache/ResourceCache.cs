using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Resources;

namespace ZalriLio.SqlPrompt.Metadata.ResourceCache
{
	/// <summary>
	/// Bitmaps of one generated resources class (such as Icons), read by name from its
	/// ResourceManager once and kept, so list drawing does not load them again.
	/// </summary>
	public static class ResourceCache<T>
	{
		private static readonly Dictionary<string, Bitmap> s_Bitmaps = new Dictionary<string, Bitmap>();

		public static Bitmap GetBitmap(string name)
		{
			lock (s_Bitmaps)
			{
				Bitmap bitmap;
				if (!s_Bitmaps.TryGetValue(name, out bitmap))
				{
					PropertyInfo property = typeof(T).GetProperty("ResourceManager", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
					ResourceManager resources = (ResourceManager)property.GetValue(null, null);
					bitmap = (Bitmap)resources.GetObject(name);
					s_Bitmaps[name] = bitmap;
				}
				return bitmap;
			}
		}
	}
}
