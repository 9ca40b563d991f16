using System.Windows.Forms;
using ZalriLio.Compare.CommonUI.Shared.Model;

namespace ZalriLio.SqlServer.SharedGUI.Controls.SynchronizationWizard
{
    /// <summary>
    /// The check box that includes one dependency in the deployment; Difference is the dependency
    /// it stands for.
    /// </summary>
    internal sealed class DataGridViewIncludeDepCell : DataGridViewCheckBoxCell
    {
        public IDifferenceRow Difference { get; set; }

        public override object Clone()
        {
            var cell = (DataGridViewIncludeDepCell) base.Clone();
            cell.Difference = Difference;
            return cell;
        }
    }
}
