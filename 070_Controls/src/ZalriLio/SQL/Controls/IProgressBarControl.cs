/*
 * Progress bar contract: percentage, host control, finished control, aborted message and tooltip.
 */
using System.Windows.Forms;
namespace ZalriLio.SQL.Controls
{
	public interface IProgressBarControl
	{
		int Percentage
		{
			get;
			set;
		}
		Control FinishedControl
		{
			get;
			set;
		}
		Control Control
		{
			get;
		}
		void SetAbortedMessage(string abortedMessage);
		void SetToolTip(string toolTipText);
	}
}
