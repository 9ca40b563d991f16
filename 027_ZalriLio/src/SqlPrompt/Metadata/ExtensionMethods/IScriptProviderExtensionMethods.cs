/*
 * GetAllText reads the whole script by requesting the text from CaretPosition.Beginning up to the
 * provider's EndPosition.
 */
using ZalriLio.SqlPrompt.Metadata.Script;

namespace ZalriLio.SqlPrompt.Metadata.ExtensionMethods
{
    public static class IScriptProviderExtensionMethods
    {
        public static string GetAllText(this IScriptProvider scriptProvider)
        {
            return scriptProvider.GetText(CaretPosition.Beginning, scriptProvider.EndPosition);
        }
    }
}
