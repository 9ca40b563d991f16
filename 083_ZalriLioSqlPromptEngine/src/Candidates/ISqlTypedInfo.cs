/*
 * Exposes an item's SQL type text and whether that type is known.
 */
namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public interface ISqlTypedInfo
    {
        bool IsTypeKnown { get; }
        string TypeString { get; }
    }
}
