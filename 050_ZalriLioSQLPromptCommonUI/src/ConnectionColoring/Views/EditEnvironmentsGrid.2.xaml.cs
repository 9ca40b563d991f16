/*
 * Code-behind for a grid of environments, where each row's color is edited through one shared
 * popup color picker. Clicking a row's color button stores that button in _activeColorButton,
 * loads its color into the picker and opens the popup beside it. Picker changes and Enter in the
 * hex box then write back to that row's view model through the stored button. Escape closes the
 * popup, and pasting into a cell sets the row's color from the pasted text.
 */
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.ViewModels;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.Views
{
    public partial class EditEnvironmentsGrid
    {
        public bool UseGradientColors
        {
            set
            {
                // The converter is a shared resource, so changing Enabled alone does not redraw
                // existing rows; refreshing each row's bindings makes them re-run it.
                var converter = (ValueConverters.GradientColorConverter) Resources["GradientColorConverter"];
                converter.Enabled = value;
                // OfType skips any grid item that is not an EnvironmentViewModel.
                foreach (var model in _dataGrid.Items.OfType<EnvironmentViewModel>())
                    model.RefreshAllBindings();
            }
        }

        public EditEnvironmentsGrid()
        {
            InitializeComponent();
        }

        private System.Windows.Controls.Button _activeColorButton;

        void ButtonBase_OnClick(object sender, RoutedEventArgs e)
        {
            _activeColorButton = (System.Windows.Controls.Button) sender;
            var environmentColor = (System.Windows.Media.Color) System.Windows.Media.ColorConverter.ConvertFromString(((EnvironmentViewModel) _activeColorButton.DataContext).Color);
            // Alpha is dropped: a stored "#80FF0000" loads into the picker as "#FF0000".
            ColorPicker.HexString = $"#{environmentColor.R:X2}{environmentColor.G:X2}{environmentColor.B:X2}";
            ColorPickerPopup.PlacementTarget = (System.Windows.UIElement) sender;
            ColorPickerPopup.IsOpen = true;

            // Selecting all lets typing replace the whole hex value at once.
            HexColorTextBox.SelectAll();
            HexColorTextBox.Focus();
        }

        private void ColorPicker_OnSelectedColorChanged(
            object sender,
            System.Windows.RoutedPropertyChangedEventArgs<System.Windows.Media.Color> e)
        {
            if (_activeColorButton != null)
            {
                var viewModel = (EnvironmentViewModel) _activeColorButton.DataContext;
                var newColor = ColorPicker.SelectedColor;
                viewModel.Color = $"#{newColor.R:X2}{newColor.G:X2}{newColor.B:X2}";
            }
        }

        private void HexColorTextBox_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Enter || e.Key == Key.Return)
            {
                var viewModel = (EnvironmentViewModel) _activeColorButton.DataContext;
                var newColorString = HexColorTextBox.Text.Trim();
                // A value equal to the picker's hex counts as no change, so Enter closes the popup
                // instead. Typing "00FF00" against "#00FF00" differs, so it is prefixed with "#"
                // and saved.
                if (newColorString != ColorPicker.HexString)
                {
                    if (!newColorString.StartsWith("#"))
                        newColorString = "#" + newColorString;
                    viewModel.Color = newColorString;

                    // Force update on color picker, in case the hex is invalid and popup is left open. This is an edge case where
                    // ColorPicker.OnHexStringChanged doesn't change the displayed color, because the new color is the same as the current.
                    ColorPicker.HexString = newColorString;
                }
                else
                    ColorPickerPopup.IsOpen = false;

                // Marking Enter handled stops the key from being processed further.
                e.Handled = true;
            }
        }


        private void OnPreviewKeyDown(object sender, KeyEventArgs e)
        {
            // Escape is only consumed while the popup is open, so otherwise it reaches other
            // handlers.
            if (e.Key == Key.Escape && ColorPickerPopup.IsOpen)
            {
                ColorPickerPopup.IsOpen = false;
                e.Handled = true;
            }
        }

        private void PastingEnvironment(object sender, System.Windows.Controls.DataGridCellClipboardEventArgs e)
        {
            var viewModel = (EnvironmentViewModel) e.Item;
            viewModel.Color = (string) e.Content;
        }

        private void AddRowHyperlink_OnClick(object sender, RoutedEventArgs e)
        {
            _dataGrid.AddNewRow();
        }
    }
}
