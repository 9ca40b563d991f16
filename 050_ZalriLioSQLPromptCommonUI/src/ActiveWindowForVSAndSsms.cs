/*
 * Gives access to the active DTE window's frame and to the view object that the frame exposes
 * through a numeric property.
 */
using EnvDTE;
using Microsoft.VisualStudio.Shell.Interop;
using ZalriLio.SQLPrompt.CommonUI.Plugins.Services;
using ZalriLio.SqlPrompt.Shell;

namespace ZalriLio.SQLPrompt.CommonUI
{
	public class ActiveWindowForVSAndSsms
	{
		private readonly IDteAddinServices _dTeAddinServices;

		public IVsWindowFrame WindowFrame => _dTeAddinServices.Application.ActiveWindow.GetFrameForWindow();

		public ActiveWindowForVSAndSsms(IDteAddinServices dteAddinServices)
		{
			_dTeAddinServices = dteAddinServices;
		}

		public object GetDocView()
		{
			object docView = null;
			// If there is no frame, the call is skipped and null is returned.
			WindowFrame?.GetProperty(-3001, out docView);
			return docView;
		}
	}
}
