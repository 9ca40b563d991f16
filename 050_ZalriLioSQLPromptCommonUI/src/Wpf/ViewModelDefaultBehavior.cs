/*
 * Window behavior that lets a ViewModelBase data context close its window and veto closing;
 * windows with any other data context are left alone.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Interactivity;
using ZalriLio.SqlPrompt.Metadata.UI;

namespace ZalriLio.SQLPrompt.CommonUI.Wpf
{
	/// <summary>
	/// Adds default behaviors to windows that have approriate ViewModels
	/// </summary>
	public class ViewModelDefaultBehavior : Behavior<Window>
	{
		protected override void OnAttached()
		{
			base.OnAttached();
			AssociatedObject.Loaded += SetViewModelCloseAction;
			AssociatedObject.Closing += BindViewModelOnClosing;
		}

		protected override void OnDetaching()
		{
			base.OnDetaching();
			// Handlers are removed here, so a detached behavior no longer touches the window.
			AssociatedObject.Loaded -= SetViewModelCloseAction;
			AssociatedObject.Closing -= BindViewModelOnClosing;
		}

		private static void SetViewModelCloseAction(object sender, RoutedEventArgs rea)
		{
			var window = (Window)sender;
			if (window.DataContext is ViewModelBase viewModel)
			{
				viewModel.Close = window.Close;
			}
		}

		private static void BindViewModelOnClosing(object sender, CancelEventArgs args)
		{
			var window = (Window)sender;
			if (window.DataContext is ViewModelBase viewModel)
			{
				// Closing is cancelled whenever AllowClose returns false, which keeps the window
				// open.
				args.Cancel = !viewModel.AllowClose();
			}
		}
	}
}
