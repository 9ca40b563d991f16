using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.Common
{
	/// <summary>
	/// The form this program's dialogs derive from.
	/// </summary>
	public class BaseForm : Form
	{
	}
}
