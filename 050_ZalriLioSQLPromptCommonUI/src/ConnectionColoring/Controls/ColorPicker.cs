using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;

namespace ZalriLio.SQLPrompt.CommonUI.ConnectionColoring.Controls
{
	/// <summary>
	/// Swatches of twelve hues at four brightnesses. The colour is read and set as SelectedColor or as
	/// its "#RRGGBB" HexString; text that is no colour leaves the colour as it is.
	/// </summary>
	public class ColorPicker : UserControl
	{
		public static readonly DependencyProperty SelectedColorProperty = DependencyProperty.Register(
			nameof(SelectedColor), typeof(Color), typeof(ColorPicker),
			new FrameworkPropertyMetadata(Colors.Black, OnSelectedColorChanged));

		public static readonly DependencyProperty HexStringProperty = DependencyProperty.Register(
			nameof(HexString), typeof(string), typeof(ColorPicker),
			new FrameworkPropertyMetadata("#000000", OnHexStringChanged));

		public static readonly RoutedEvent SelectedColorChangedEvent = EventManager.RegisterRoutedEvent(
			nameof(SelectedColorChanged), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Color>), typeof(ColorPicker));

		public ColorPicker()
		{
			var swatches = new UniformGrid { Columns = 12 };
			foreach (var value in new[] { 1.0, 0.8, 0.6, 0.4 })
			{
				for (var hue = 0; hue < 360; hue += 30)
				{
					var color = new HsvColor(hue, 0.8, value).ToColor();
					var swatch = new Border { Width = 16, Height = 16, Margin = new Thickness(1), Background = new SolidColorBrush(color) };
					swatch.MouseLeftButtonDown += (s, e) => SelectedColor = color;
					swatches.Children.Add(swatch);
				}
			}
			Content = swatches;
		}

		public Color SelectedColor
		{
			get => (Color)GetValue(SelectedColorProperty);
			set => SetValue(SelectedColorProperty, value);
		}

		public string HexString
		{
			get => (string)GetValue(HexStringProperty);
			set => SetValue(HexStringProperty, value);
		}

		public event RoutedPropertyChangedEventHandler<Color> SelectedColorChanged
		{
			add => AddHandler(SelectedColorChangedEvent, value);
			remove => RemoveHandler(SelectedColorChangedEvent, value);
		}

		private static void OnSelectedColorChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			var picker = (ColorPicker)d;
			var color = (Color)e.NewValue;
			picker.HexString = $"#{color.R:X2}{color.G:X2}{color.B:X2}";
			picker.RaiseEvent(new RoutedPropertyChangedEventArgs<Color>((Color)e.OldValue, color, SelectedColorChangedEvent));
		}

		private static void OnHexStringChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
		{
			Color color;
			try
			{
				color = (Color)ColorConverter.ConvertFromString((string)e.NewValue);
			}
			catch (FormatException)
			{
				return;
			}
			((ColorPicker)d).SelectedColor = Color.FromRgb(color.R, color.G, color.B);
		}
	}
}
