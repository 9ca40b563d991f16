/*
 * Supplies a tooltip for a given tab model.
 */
using System.Windows.Controls;

namespace Reflector.Application.UserInterface.CustomControls
{
    internal interface ITabToolTipProvider
    {
        ToolTip GetToolTipFor(ITabModel model);
    }
}
