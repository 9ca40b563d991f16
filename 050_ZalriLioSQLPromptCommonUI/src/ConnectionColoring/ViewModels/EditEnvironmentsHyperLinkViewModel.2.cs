/*
 * View model with no members, placed after a Separator as the edit-link entry in the environments
 * list.
 */
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels
{
    internal class EditEnvironmentsHyperLinkViewModel : ViewModelBase
    {
    }
}
