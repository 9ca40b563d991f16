/*
 * Bundles the options, add-in services and command registrar that plugins use.
 */
using ZalriLio.SqlPrompt.Options;

namespace ZalriLio.SQLPrompt.CommonUI.Plugins.Services {
    public interface IPluginServices {
        SqlPromptOptions Options { get; }
        IDteAddinServices AddinServices { get; }
        ICommandRegistrar PromptCommands { get; }
    }
}
