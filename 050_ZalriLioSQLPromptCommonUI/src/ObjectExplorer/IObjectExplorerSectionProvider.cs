/*
 * Selects the object identified by an IName in the object explorer for the given connection.
 */
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer.Names;

namespace ZalriLio.SQLPrompt.CommonUI.ObjectExplorer {
    public interface IObjectExplorerSectionProvider {
        void Select(IName name, ConnectionProperties connectionProperties);
    }
}
