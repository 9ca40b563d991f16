using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI
{
	/// <summary>
	/// The application's second keyboard filter, added after NavigationKeyFilter for the life of
	/// the application. Which keys it held back is in no file, so it passes every message on.
	/// </summary>
	class KeyboardMessageFilter : IMessageFilter
	{
		public bool PreFilterMessage(ref Message m)
		{
			return false;
		}
	}
}
