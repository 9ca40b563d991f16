/*
 * A single name constant, Items; a lookup by name must use this exact spelling.
 */
namespace Format.Engine.Formatting.Helpers.Constants
{
    internal static class VerticallyLinkedTokenRuleNames
    {
        public const string Items = "Items";
    }
}
