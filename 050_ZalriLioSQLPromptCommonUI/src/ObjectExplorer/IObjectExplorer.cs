/*
 * Contract for the object explorer. It reads the selected nodes and the server connections, raises
 * SelectionChanged with connection properties, and selects a given database object.
 */
using System;
using System.Collections.Generic;

using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.ObjectExplorer {
    public interface IObjectExplorer {
        IEnumerable<IObjectExplorerNode> GetSelectedNodes();
        IEnumerable<ConnectionProperties> GetServerConnections();

        event Action<ConnectionProperties> SelectionChanged;
        void SelectObject(IDbObject dbObject);
    }
}
