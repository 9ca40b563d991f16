/*
 * Positions a highlight element vertically on a Canvas and records which item it marks. The first
 * call snaps the element into place and makes it visible. Every later call animates its
 * Canvas.Top, and optionally its Height, over 200 ms with cubic easing. The element's visibility
 * doubles as the "already placed" flag.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace ZalriLio.Honeycomb.Wpf.Controls
{
	public partial class Indicator : UserControl
	{
		public static readonly DependencyProperty SelectedItemProperty =
			DependencyProperty.Register("SelectedItem", typeof(object), typeof(Indicator), new PropertyMetadata(null));
		
		public object SelectedItem
		{
			get { return GetValue(SelectedItemProperty); }
			set { SetValue(SelectedItemProperty, value); }
		}

		public Indicator()
		{
			InitializeComponent();
			// Collapsed here so that HasBeenLoaded reads false until the first MoveIndicator call.
			m_SelectedItemHint.Visibility = Visibility.Collapsed;
		}

		private bool HasBeenLoaded
		{
			get { return m_SelectedItemHint.Visibility == Visibility.Visible; }
		}

		public void MoveIndicator(object selectedItem, double yCoordinate, double? height = null)
		{
			// The first placement is immediate rather than animated, so the hint doesn't slide in
			// from its starting position.
			if (!HasBeenLoaded)
			{
				Canvas.SetTop(m_SelectedItemHint, yCoordinate);
				if (height != null)
				{
					m_SelectedItemHint.Height = height.Value;
				}
				m_SelectedItemHint.Visibility = Visibility.Visible;
				SelectedItem = selectedItem;
				return;
			}

			var storyboard = new Storyboard();
			var animation = new DoubleAnimation(yCoordinate, new Duration(TimeSpan.FromMilliseconds(200)), FillBehavior.HoldEnd)
			{
				EasingFunction = new CubicEase()
			};
			// Parentheses are required because Canvas.Top is an attached property.
			Storyboard.SetTargetProperty(animation, new PropertyPath("(Canvas.Top)"));
			storyboard.Children.Add(animation);
			// A null height leaves the current height untouched.
			if (height != null)
			{
				AddHeightAnimationToStoryboard(storyboard, height.Value);
			}
			// HoldEnd keeps the final values after the animation finishes. SelectedItem is updated
			// at once, without waiting for the animation to end.
			storyboard.Begin(m_SelectedItemHint);
			SelectedItem = selectedItem;
		}

		private void AddHeightAnimationToStoryboard(Storyboard storyboard, double height)
		{
			var animation = new DoubleAnimation(height, new Duration(TimeSpan.FromMilliseconds(200)), FillBehavior.HoldEnd)
			{
				EasingFunction = new CubicEase()
			};
			Storyboard.SetTargetProperty(animation, new PropertyPath("Height"));
			storyboard.Children.Add(animation);
		}
	}
}
