/*
 * Cache entry that hibernates its value by serializing it with BinaryFormatter into a file of its
 * own, and deserializes it from that file on retrieval.
 */
using System;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

namespace ZalriLio.Profiler.Collections
{
	/// <summary>
	/// LRU cache entry that hibernates in it's own temporary file.
	/// </summary>
	[Serializable]
	public class TempFileLruCacheEntry : LruCacheEntry
	{
		#region Private Fields

		private string m_TempFile;
		#endregion

		#region Constructors

		public TempFileLruCacheEntry(object value, string tempFile, bool hibernate) : base(value)
		{
			// A null value gets no file name; Persist returns early for null values, so no file is
			// ever needed.
			if (!IsNull)
			{
				this.m_TempFile = tempFile;
			}
			PostConstructorInit(hibernate);
		}
		#endregion

		#region Protected overrides
		protected override void Persist()
		{
			if (IsNull) return;
			FileStream fs = null;
			try
			{
				// FileMode.Create truncates any earlier copy, so each persist replaces the whole
				// file.
				fs = new FileStream(m_TempFile, FileMode.Create, FileAccess.Write);
				new BinaryFormatter().Serialize(fs, m_Value);
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
			}
		}

		protected override void Retrieve()
		{
			// A value already in memory needs no file read.
			if (IsInMemory)
			{
				return;
			}
			FileStream fs = null;
			try
			{
				fs = new FileStream(m_TempFile, FileMode.Open, FileAccess.Read);
				m_Value = new BinaryFormatter().Deserialize(fs);
			}
			finally
			{
				if (fs != null)
				{
					fs.Close();
				}
			}
		}

		#endregion
	}
}
