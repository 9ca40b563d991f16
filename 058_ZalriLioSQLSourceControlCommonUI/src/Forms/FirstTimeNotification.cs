/*
 * Toast notification that announces installation as plain text and ignores clicks.
 */
using ZalriLio.SQLSourceControl.Resources.CommonUI.UiStrings;
using System.Windows.Forms;

namespace ZalriLio.SQLSourceControl.CommonUI.Forms
{
	internal class FirstTimeNotification : ToastNotification
	{
		public FirstTimeNotification()
		{
			// An empty link area and the default cursor stop the label from looking clickable.
			m_VisitTabLabel.LinkArea = new LinkArea(0, 0);
			m_VisitTabLabel.Cursor = Cursors.Default;
		}

		protected override string GetLabelText()
		{
			return UiStrings.SqlSourceControlInstalled;
		}

		protected override void ControlClicked()
		{ }
	}
}
