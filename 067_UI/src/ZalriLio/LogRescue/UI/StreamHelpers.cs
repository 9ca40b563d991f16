using System.IO;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;

namespace ZalriLio.LogRescue.UI
{
	internal class StreamHelpers
	{
		/// <summary>
		/// Returns a byte[] for the first 8M of the given Stream (without damaging the position of the stream).
		/// </summary>
		/// <param name="s">The Stream to read.</param>
		/// <returns>Its first 8M (pr fewer).</returns>
		public static Byte[] ReadAllBytes(Stream s)
		{
			Byte[] buffer = new Byte[1024];
			IList listOfBuffers = new ArrayList();
			int numberOfBytes = 0;
			int bytesRead;
			// The limit is checked after each read, so up to one extra 1024-byte block may be
			// consumed. The last block is copied only up to the count actually read.
			while (((bytesRead = s.Read(buffer, 0, 1024)) > 0) && (numberOfBytes < (8 * 1024 * 1024)))
			{
				Array.Resize(ref buffer, bytesRead);
				listOfBuffers.Add(buffer);
				numberOfBytes += bytesRead;
				buffer = new Byte[1024];
			}
			Byte[] binData = new Byte[numberOfBytes];
			int offset = 0;
			for (int i = 0; i < listOfBuffers.Count; i++)
			{
				buffer = (byte[]) listOfBuffers[i];
				// Each buffer holds exactly the bytes its Read returned and is copied right after
				// the previous one.
				Array.Copy(buffer, 0, binData, offset, buffer.Length);
				offset += buffer.Length;
			}
			// Seek requires a seekable stream, and the position is always reset to the start, not
			// to where it was before the call.
			s.Seek(0, SeekOrigin.Begin); // reset for the next guy.

			return binData;
		}

		/// <summary>
		/// Creates a string from the provided reader (reading no more than 4M of data).
		/// </summary>
		/// <param name="r">The TextReader reader to use.</param>
		/// <returns>The string.</returns>
		public static string ReadText(TextReader r)
		{
			if (r == null)
			{
				return String.Empty;
			}

			StringBuilder sb = new StringBuilder();
			Char [] buffer = new Char[1024];
			int numberOfChars = 0;
			int charsRead;
			while (((charsRead = r.ReadBlock(buffer, 0, 1024)) > 0) && (numberOfChars < (4 * 1024 * 1024)))
			{
				sb.Append(buffer, 0, charsRead);
				numberOfChars += charsRead;
			}
			// A non-zero last read means the loop stopped at the 4M limit, so "..." marks the text
			// as truncated.
			if (charsRead > 0)
			{
				sb.Append("...");
			}
			return sb.ToString();
		}
	}
}
