/*
 * Marks the extra Edit environments entry in the environment drop-down.
 */
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels
{
	class EditEnvironmentsHyperLinkViewModel : ViewModelBase
	{
		public EditEnvironmentsHyperLinkViewModel()
		{
			
		}
	}
}
