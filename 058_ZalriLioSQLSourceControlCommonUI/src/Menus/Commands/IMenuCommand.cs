/*
 * Menu command: text, image and level describe the item, IsVisibleFor and IsEnabledFor set its
 * state for a SelectedNode, and Execute runs it with that node and an object collection.
 */
using System.Drawing;
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.Menus.Commands;

public interface IMenuCommand
{
    string ItemText { get; }
    Image ItemImage { get; }
    MenuLevel Level { get; }
    void Execute(SelectedNode selectedNode, IDatabaseObjectCollection databaseObjectCollection);
    bool IsVisibleFor(SelectedNode node);
    bool IsEnabledFor(SelectedNode node);
}
