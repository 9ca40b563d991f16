using System.Windows.Forms;

namespace ZalriLio.Shared.Controls
{
	/// <summary>
	/// Provides a common interface for ZalriLio's ProgressBar controls
	/// </summary>
	public interface IProgressBarControl
	{
		/// <summary>
		/// Gets or sets the current progress as a percentage between 0 and 100
		/// </summary>
		int Percentage { set; get; }

		/// <summary>
		/// Sets an HTML message</summary>that is displayed if the user aborts the operation
		/// <param name="htmlAbortedMessage">The HTML message to display</param>
		void SetAbortedMessage(string htmlAbortedMessage);

        /// <summary>
        /// Sets a detail to be displayed after SetAbortedMessage. Preceeded by a newline and formatted with <pre>
        /// </summary>
        /// <param name="abortedMessageDetails">Details of error that's parsed so original whitespace of text is preserved</param>
        void SetAbortedDetails(string abortedMessageDetails, bool doOffsetOnHighDpi = false, bool isHtml = false);

		/// <summary>
		/// Sets the ToolTip text to be displayed while the task runs</summary>
		/// <param name="toolTipText">The text to display in the tooltip</param>
		void SetToolTip(string toolTipText);

		/// <summary>
		/// Gets the instance of the control that is used to display this progress
		/// </summary>
		Control Control { get; }
		
		/// <summary>
		/// Gets or sets control that should be shown, in the ProgressBar's place, when complete.
		/// </summary>
		Control FinishedControl { get; set; }
	}
}
