using ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ValueConverters;
using ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.Views
{
	/// <summary>
	/// Interaction logic for EditEnvironmentsGrid.xaml
	/// </summary>
	public partial class EditEnvironmentsGrid
	{
		/// <summary>
		/// Remembers which environment's color button opened the popup, so that later picker and
		/// text-box changes go to that environment.
		/// </summary>
		private Button _activeColorButton;

		/// <summary>
		/// Setter only. It switches the shared converter's mode and then has each row rebind so
		/// that its swatch is redrawn.
		/// </summary>
		public bool UseGradientColors
		{
			set
			{
				((GradientColorConverter)Resources["GradientColorConverter"]).Enabled = value;
				// OfType skips non-environment items such as the new-row placeholder.
				foreach (var environmentViewModel in _dataGrid.Items.OfType<EnvironmentViewModel>())
				{
					environmentViewModel.RefreshAllBindings();
				}
			}
		}

		public EditEnvironmentsGrid()
		{
			InitializeComponent();
		}

		private void ButtonBase_OnClick(object sender, RoutedEventArgs e)
		{
			_activeColorButton = (Button)sender;
			var environment = (EnvironmentViewModel)_activeColorButton.DataContext;

			// The WPF ColorConverter parses the stored string and throws if it is not a
			// recognisable color.
			var colorString = ((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString(environment.Color));

			// The alpha channel is dropped, so "#FF336699" is shown as "#336699".
			ColorPicker.HexString = $"#{colorString.R:X2}{colorString.G:X2}{colorString.B:X2}";
			ColorPickerPopup.PlacementTarget = (UIElement)sender;
			ColorPickerPopup.IsOpen = true;

			HexColorTextBox.SelectAll();
			HexColorTextBox.Focus();
		}

		private void ColorPicker_OnSelectedColorChanged(object sender, RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
		{
			if (_activeColorButton != null)
			{
				var environment = (EnvironmentViewModel)_activeColorButton.DataContext;
				var c = ColorPicker.SelectedColor;
				// Guarded because the picker can raise this event before any color button has been
				// clicked.
				environment.Color = $"#{c.R:X2}{c.G:X2}{c.B:X2}";
			}
		}

		private void HexColorTextBox_OnKeyDown(object sender, KeyEventArgs e)
		{
			// Enter first applies typed text that differs from the picker. When the text already
			// matches the picker, Enter closes the popup instead, so a second Enter confirms the
			// color.
			if (e.Key == Key.Return || e.Key == Key.Return)
			{
				var environment = (EnvironmentViewModel)_activeColorButton.DataContext;
				var colorString = HexColorTextBox.Text.Trim();
				if (colorString != ColorPicker.HexString)
				{
					if (!colorString.StartsWith("#"))
					{
						// Input such as "336699" becomes "#336699".
						colorString = "#" + colorString;
					}
					environment.Color = colorString;
					ColorPicker.HexString = colorString;
				}
				else
				{
					ColorPickerPopup.IsOpen = false;
				}
				e.Handled = true;
			}
		}

		private void OnPreviewKeyDown(object sender, KeyEventArgs e)
		{
			// Handled in the preview phase, so Escape closes only the popup and never reaches the
			// grid or the dialog.
			if(e.Key == Key.Escape  && ColorPickerPopup.IsOpen)
			{
				ColorPickerPopup.IsOpen = false;
				e.Handled = true;
			}
		}

		/// <summary>
		/// The pasted cell text is taken as the color string exactly as it was copied.
		/// </summary>
		private void PastingEnvironment(object sender, DataGridCellClipboardEventArgs e)
		{			
			((EnvironmentViewModel)e.Item).Color = (string)e.Content;
		}

		private void AddRowHyperlink_OnClick(object sender, RoutedEventArgs e)
		{
			_dataGrid.AddNewRow();
		}
	}
}
