/*
 * Transforms payload bytes and names the matching Content-Encoding header value.
 */
namespace ZalriLio.Analytics.Sender.EventClient
{
    public interface IContentEncoder
    {
        byte[] Encode(byte[] payload);
        string ContentEncodingHeader { get; }
        
    }
}
