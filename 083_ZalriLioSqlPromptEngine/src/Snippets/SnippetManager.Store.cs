using ZalriLio.SqlPrompt.Engine.Snippets.Loading;
using ZalriLio.SqlPrompt.Engine.Snippets.Saving;

namespace ZalriLio.SqlPrompt.Engine.Snippets
{
    /// <summary>
    /// 083's snippet manager is the snippet store the create-snippet commands read and write: its
    /// GetSnippets, Lock and AddOrUpdateSnippet are the interfaces' members.
    /// </summary>
    public sealed partial class SnippetManager : ISnippetsSource, ISnippetsEditor
    {
    }
}
