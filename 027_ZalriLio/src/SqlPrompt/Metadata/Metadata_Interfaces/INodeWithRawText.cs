/*
 * Exposes an object's raw text as a string.
 */
namespace ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces
{
    public interface INodeWithRawText
    {
        string RawText { get; }
    }
}
