/*
 * Presents a shell Object Explorer node through the application's node interface. The node type
 * passes through unchanged, the node name becomes a one-element identifier array, and connection
 * properties are returned only when the node carries a connection, otherwise null.
 */
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer;

namespace ZalriLio.SQLPrompt.CommonUI.ObjectExplorer
{
  internal class SsmsObjectExplorerNodeAdapter : IObjectExplorerNode
  {
    private readonly ZalriLio.SqlPrompt.Shell.ObjectExplorer.IObjectExplorerNode _objectExplorerSelection;

    public SsmsObjectExplorerNodeAdapter(ZalriLio.SqlPrompt.Shell.ObjectExplorer.IObjectExplorerNode objectExplorerSelection)
    {
      this._objectExplorerSelection = objectExplorerSelection;
    }

    public string NodeType
    {
      get
      {
        return this._objectExplorerSelection.Type;
      }
    }

    public string[] NameIdentifiers
    {
      get
      {
        // Each read builds a new array holding only the node's own name, with no parent names.
        return new string[1]{ this._objectExplorerSelection.Name };
      }
    }

    public ConnectionProperties GetConnectionProperties()
    {
      IObjectExplorerNodeWithAssociatedConnection objectExplorerSelection = this._objectExplorerSelection as IObjectExplorerNodeWithAssociatedConnection;
      // Nodes without an associated connection, such as folders, yield null here.
      if (objectExplorerSelection == null)
        return (ConnectionProperties) null;
      return objectExplorerSelection.ConnectionProperties;
    }
  }
}
