/*
 * Adapts the shell's Object Explorer to the application's IObjectExplorer interface. It exposes
 * the current selection as a one-node adapter, lists the connections of the server nodes, and
 * selects a metadata object by building an ObjectName from its type, schema and connection. The
 * constructor subscribes to the shell's selection-changed event and Dispose removes that handler,
 * so an instance should be disposed once it is no longer needed. Selection changes are passed to
 * subscribers only as connection properties, and only for nodes that carry a connection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Shell;
using ZalriLio.SqlPrompt.Shell.Api;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer;
using ZalriLio.SqlPrompt.Shell.ObjectExplorer.Names;
using ZalriLio.SQLPrompt.CommonUI.Utils;

namespace ZalriLio.SQLPrompt.CommonUI.ObjectExplorer
{
  public class SsmsObjectExplorer : IDisposable, IObjectExplorer
  {
    /// <summary>
    /// Used only to record failures raised while relaying selection changes.
    /// </summary>
    private static readonly ILog _logger = LogService.GetLogger();
    private readonly ZalriLio.SqlPrompt.Shell.ObjectExplorer.IObjectExplorer _objectExplorer;

    /// <summary>
    /// Raised with the connection of the newly selected node whenever that node has an associated
    /// connection.
    /// </summary>
    public event Action<ConnectionProperties> SelectionChanged;

    public SsmsObjectExplorer(ZalriLio.SqlPrompt.Shell.ObjectExplorer.IObjectExplorer objectExplorer)
    {
      this._objectExplorer = objectExplorer;
      objectExplorer.OnSelectionChanged += new EventHandler<ObjectExplorerSelectionChangedEvent>(this.ObjectExplorerOnOnSelectionChanged);
    }

    /// <summary>
    /// Always returns exactly one node, wrapping whatever the shell reports as the current
    /// selection.
    /// </summary>
    public IEnumerable<IObjectExplorerNode> GetSelectedNodes()
    {
      return (IEnumerable<IObjectExplorerNode>) new SsmsObjectExplorerNodeAdapter[1]
      {
        new SsmsObjectExplorerNodeAdapter(this._objectExplorer.ObjectExplorerSelection)
      };
    }

    public IEnumerable<ConnectionProperties> GetServerConnections()
    {
      // The projection is lazy, so the server nodes are read each time the result is enumerated.
      return this._objectExplorer.ServerNodes.Select<IObjectExplorerNodeWithAssociatedConnection, ConnectionProperties>((Func<IObjectExplorerNodeWithAssociatedConnection, ConnectionProperties>) (x => x.ConnectionProperties));
    }

    /// <summary>
    /// Objects that have no SSMS type are ignored. The schema is taken directly from the object's
    /// Owner name, with no alias or synonym handling.
    /// </summary>
    public void SelectObject(IDbObject dbObject)
    {
      SsmsObjectType? objectType = ObjectTypeConverter.GetObjectType(dbObject);
      if (!objectType.HasValue)
        return;
      ConnectionProperties connectionProperties = ((ICandidate) dbObject).GetConnectionProperties();
      DatabaseName databaseName = new DatabaseName(connectionProperties.Server, connectionProperties.Database);
      ObjectName selection = new ObjectName(dbObject.Name)
      {
        DatabaseProviderName = (IDatabaseProviderName) databaseName,
        Type = (SsmsObjectType) objectType,
        Schema = dbObject.Owner.Name
      };
      this._objectExplorer.Select((IName) selection, connectionProperties);
    }

    public void Dispose()
    {
      this._objectExplorer.OnSelectionChanged -= new EventHandler<ObjectExplorerSelectionChangedEvent>(this.ObjectExplorerOnOnSelectionChanged);
    }

    private void ObjectExplorerOnOnSelectionChanged(
      object sender,
      ObjectExplorerSelectionChangedEvent objectExplorerSelectionChangedEvent)
    {
      try
      {
        Action<ConnectionProperties> selectionChanged = this.SelectionChanged;
        // Nothing is raised when there are no subscribers or when the node has no connection.
        if (selectionChanged == null || !(objectExplorerSelectionChangedEvent.Node is IObjectExplorerNodeWithAssociatedConnection node))
          return;
        selectionChanged(node.ConnectionProperties);
      }
      catch (Exception ex)
      {
        SsmsObjectExplorer._logger.Debug(ex, "ObjectExplorerOnOnSelectionChanged failed");
      }
    }
  }
}
