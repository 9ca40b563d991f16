/*
 * Gzip-compresses request bodies and reports "gzip" as the content-encoding value.
 */
using System.IO;
using System.IO.Compression;

namespace ZalriLio.Analytics.Sender.EventClient
{
	public class GzipContentEncoder : IContentEncoder
	{
		public string ContentEncodingHeader { get { return "gzip"; } }

		public byte[] Encode(byte[] payload)
		{
			using (var memoryStream = new MemoryStream())
			{
				using (var gzipStream = new GZipStream(memoryStream, CompressionMode.Compress))
				{
					using (var inputStream = new MemoryStream(payload))
						CopyTo(inputStream, gzipStream);
				}
				// The GZipStream must be disposed before ToArray, because disposing it writes the
				// final compressed block and footer; reading earlier would give a truncated
				// stream.
				return memoryStream.ToArray();
			}
		}

		private static void CopyTo(Stream input, Stream output)
		{
			byte[] buffer = new byte[81920];
			int read;

			while ((read = input.Read(buffer, 0, buffer.Length)) != 0)
			{
				output.Write(buffer, 0, read);
			}
		}
	}
}
