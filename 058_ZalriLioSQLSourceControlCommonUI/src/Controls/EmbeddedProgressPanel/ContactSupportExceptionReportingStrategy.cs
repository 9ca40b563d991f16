/*
 * Reports an exception by showing a ContactSupportForm modally, then disposing it once the dialog
 * closes.
 */
using ZalriLio.SQLSourceControl.Resources.Common;

namespace ZalriLio.SQLSourceControl.CommonUI.Controls.EmbeddedProgressPanel
{
	internal sealed class ContactSupportExceptionReportingStrategy : IExceptionReportingStrategy
	{
		public void Report()
		{
			using (var exceptionForm = new ContactSupportForm())
			{
				exceptionForm.ShowDialog();
			}
		}
	}
}
