/*
 * Summary page contract: counts and item lists for successful, failed and not-attempted installs,
 * a title, and a Finish command whose event carries SummaryPageFinishedEventArgs.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZalriLio.Installer.UI.Model;
using ZalriLio.Honeycomb.Wpf;

namespace ZalriLio.Installer.UI.ViewModel
{
	public interface ISummaryViewModel : INotifyPropertyChanged
	{
		int SuccessCount { get; }
		IEnumerable<SuccessSummaryItem> SuccessfulInstalls { get; }
		int FailCount { get; }
		IEnumerable<FailureSummaryItem> FailedInstalls { get; }
		int NotAttemptedCount { get; }
		IEnumerable<SummaryItem> NotAttemptedInstalls { get; }
		string Title { get; }
		RelayCommand FinishCommand { get; }
		event EventHandler<SummaryPageFinishedEventArgs> FinishClicked;
	}
}
