/*
 * Options page contract: the requested installs and their view models, the location picking
 * method, pre-installation warnings, CanInstall, and Back, Install and open-URI commands, with
 * Back and Install also raised as events.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZalriLio.Installer.Model;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Honeycomb.Wpf;

namespace ZalriLio.Installer.UI.ViewModel
{
	public interface IInstallOptionsViewModel : INotifyPropertyChanged
	{
		bool CanInstall { get; }
		RelayCommand BackCommand { get; }
		RelayCommand InstallCommand { get; }
		RelayCommand OpenUriCommand { get; }
		IRequestedInstallViewModelCollection RequestedInstallViewModels { get; set; }
		IEnumerable<IRequestedInstall> RequestedInstalls { get; }
		InstallLocationPickingMethod LocationPickingMethod { get; }
		IEnumerable<IPreInstallationWarning> PreInstallationWarnings { get; }
		event EventHandler<EventArgs> BackClicked;
		event EventHandler<EventArgs> InstallClicked;
	}
}
