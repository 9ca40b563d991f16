/*
 * Bundles options, add-in services and the command registrar for plugins.
 */
using ZalriLio.SqlPrompt.Metadata.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Plugins.Services
{
    public interface IPluginServices
    {
        ISqlPromptOptions Options { get; }
        IDteAddinServices AddinServices { get; }
        ICommandRegistrar PromptCommands { get; }
    }
}
