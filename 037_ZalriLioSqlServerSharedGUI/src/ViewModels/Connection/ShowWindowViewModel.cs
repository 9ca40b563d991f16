using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using ZalriLio.SqlServer.SharedGUI.Services;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
	/// <summary>
	///     ViewModel to control launching another window
	/// </summary>
	public class ShowWindowViewModel : INotifyPropertyChanged
	{
		private readonly IDialogService m_DialogService;

		/// <summary>
		///     Creates a new instance of ShowWindowViewModel
		/// </summary>
		/// <param name="dialogService">IDialogService instance that will be used to show the new window</param>
		public ShowWindowViewModel(IDialogService dialogService)
		{
			m_DialogService = dialogService;
		}

		/// <summary>
		///     Raised when a property changes
		/// </summary>
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		///     Launches another window in a child position
		/// </summary>
		/// <param name="window">Window to launch</param>
		/// <returns>True if closed by OK, False if closed by other means</returns>
		public bool? ShowDialog(Window window) => m_DialogService.ShowChildDialog(window);

		/// <summary>
		///     Raises <see cref="PropertyChanged"/>
		/// </summary>
		protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null)
		{
			// With no subscribers nothing is raised.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}
	}
}
