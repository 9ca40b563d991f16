/*
 * Object explorer node described by a type string and an array of name parts, with its connection
 * properties.
 */
using ZalriLio.SqlPrompt.Metadata.Engine;

namespace ZalriLio.SQLPrompt.CommonUI.ObjectExplorer
{
    public interface IObjectExplorerNode
    {
        string NodeType { get; }
        string[] NameIdentifiers { get; }

        ConnectionProperties GetConnectionProperties();
    }
}
