/*
 * Opens the drop-down of the bar's active editor, cast to ComboBoxEdit, unless it is already open.
 */
using DevExpress.XtraBars;
using DevExpress.XtraEditors;

namespace ZalriLio.SqlServer.SharedGUI.Forms.MainForm
{
	class CustomClickBarEditItem : BarEditItem
	{
		internal void Click()
		{
			if (((ComboBoxEdit) Manager.ActiveEditor).IsPopupOpen)
			{
				return;
			}
			((ComboBoxEdit) Manager.ActiveEditor).ShowPopup();
		}
	}
}
