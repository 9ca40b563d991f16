/*
 * Product picker contract: products grouped as installable, updates, unavailable and already
 * installed, with descriptive text for the groups, select-all commands for updates and products,
 * and a Continue command with its event. GetSelectedForInstall returns the current selection as
 * requested installs; SelectProductsForInstall takes product names from the caller and returns
 * ProductStatus values.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.UI.Logic;
using ZalriLio.Honeycomb.Wpf;

namespace ZalriLio.Installer.UI.ViewModel
{
	public interface IProductPickerViewModel : INotifyPropertyChanged
	{
		bool NothingSelected { get; }
		IEnumerable<IAvailableProductViewModel> AvailableProducts { get; }
		string ToolsToInstallDescriptiveText { get; }
		IEnumerable<IAvailableProductViewModel> AvailableUpdates { get; }
		string ToolsToUpdateDescriptiveText { get; }
		IEnumerable<IAvailableProductViewModel> UnavailableProducts { get; }
		IEnumerable<IAvailableProductViewModel> AlreadyInstalledProducts { get; }
		string UnavailableToolsDescriptiveText { get; }
		string Summary { get; }
		RelayCommand AllUpdatesAction { get; }
		RelayCommand AllProductsAction { get; }
		RelayCommand ContinueCommand { get; }
		event EventHandler<EventArgs> ContinueClicked;
		IEnumerable<IRequestedInstall> GetSelectedForInstall();
		IEnumerable<ProductStatus> SelectProductsForInstall(IEnumerable<string> productsToInstall);
	}
}
