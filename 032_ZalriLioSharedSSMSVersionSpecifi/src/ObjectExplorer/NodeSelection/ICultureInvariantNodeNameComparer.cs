using System.Windows.Forms;

namespace ZalriLio.SharedSSMS.ObjectExplorer.NodeSelection
{
    /// <summary>
    /// Tells whether an Object Explorer tree node has the given name, whatever the studio's display language.
    /// </summary>
    public interface ICultureInvariantNodeNameComparer
    {
        bool NodeNameEquals(TreeNode node, string uniqueName);
    }
}
