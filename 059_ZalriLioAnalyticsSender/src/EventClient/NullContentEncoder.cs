/*
 * Passes payloads through unchanged and reports a null content-encoding value.
 */
namespace ZalriLio.Analytics.Sender.EventClient
{
	public class NullContentEncoder : IContentEncoder
	{
		public string ContentEncodingHeader { get { return null; } }

		public byte[] Encode(byte[] payload)
		{
			return payload;
		}
	}
}
