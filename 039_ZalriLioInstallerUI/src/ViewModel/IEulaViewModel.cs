/*
 * Exposes Accept, Back and Print commands with matching click events for the page's owner, plus
 * the settable licence FlowDocument.
 */
using System;
using System.ComponentModel;
using System.Windows.Documents;
using ZalriLio.Honeycomb.Wpf;

namespace ZalriLio.Installer.UI.ViewModel
{
	public interface IEulaViewModel : INotifyPropertyChanged
	{
		RelayCommand AcceptCommand { get; }
		RelayCommand BackCommand { get; }
		RelayCommand PrintCommand { get; }
		FlowDocument EulaDocument { get; set; }
		event EventHandler<EventArgs> BackClicked;
		event EventHandler<EventArgs> AcceptClicked;
		event EventHandler<EventArgs> PrintClicked;
	}
}
