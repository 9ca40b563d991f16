/*
 * Blends two solid brush colors for a WPF multi-binding. values[0] is the start brush, values[1]
 * is the end brush and values[2] is a double weight toward the end brush.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using System.Windows.Media;

namespace Reflector.Application.UserInterface.CustomControls
{
	class ColorFadeValueConverter : IMultiValueConverter
	{
		public object Convert(object[] values, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			SolidColorBrush fromBrush = values[0] as SolidColorBrush;
			SolidColorBrush toBrush = values[1] as SolidColorBrush;
			// If either input is not a SolidColorBrush, the other value is returned unchanged and
			// no blend happens.
			if (fromBrush == null)
				return values[1];
			if (toBrush == null)
				return values[0];

			Color from = fromBrush.Color;
			Color to = toBrush.Color;
			double proportion = (double)values[2];
			// Each channel is a weighted average and is truncated to a byte: with proportion 0.25,
			// from.R 200 and to.R 0, R is 0.75*200 + 0.25*0 = 150.
			double inverseProportion = 1.0f - proportion;
			return new SolidColorBrush(new Color()
			{
				R = (byte)((inverseProportion * from.R) + (proportion * to.R)),
				G = (byte)((inverseProportion * from.G) + (proportion * to.G)),
				B = (byte)((inverseProportion * from.B) + (proportion * to.B)),
				A = (byte)((inverseProportion * from.A) + (proportion * to.A))
			});
		}

		public object[] ConvertBack(object value, Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
		{
			// The conversion works one way only, so binding back throws.
			throw new NotSupportedException();
		}
	}
}
