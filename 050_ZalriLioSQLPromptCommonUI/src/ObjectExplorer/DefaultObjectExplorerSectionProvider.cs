/*
 * Default section provider that passes each selection request unchanged to the shell's Object
 * Explorer. DbObjectSelectionManager's explorer-taking constructor uses it, while the other
 * constructor accepts any IObjectExplorerSectionProvider.
 */
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer.Names;

namespace ZalriLio.SQLPrompt.CommonUI.ObjectExplorer
{
  internal sealed class DefaultObjectExplorerSectionProvider : IObjectExplorerSectionProvider
  {
    private readonly ZalriLio.SqlPrompt.Shell.ObjectExplorer.IObjectExplorer _objectExplorer;

    public DefaultObjectExplorerSectionProvider(ZalriLio.SqlPrompt.Shell.ObjectExplorer.IObjectExplorer objectExplorer)
    {
      this._objectExplorer = objectExplorer;
    }

    public void Select(IName name, ConnectionProperties connectionProperties)
    {
      this._objectExplorer.Select(name, connectionProperties);
    }
  }
}
