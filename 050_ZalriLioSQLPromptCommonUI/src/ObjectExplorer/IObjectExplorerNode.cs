/*
 * Object explorer node: its type string, name parts and connection properties.
 */
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.ObjectExplorer {
    public interface IObjectExplorerNode {
        string NodeType { get; }
        string[] NameIdentifiers { get; }
        ConnectionProperties GetConnectionProperties();
    }
}
