/*
 * An abstract content control that carries two brushes (Icon and Colour) and a HideDismiss flag.
 * It switches its visual state between "NoContent" and "Normal" according to whether Content is
 * null. The state is set once at initialization and again on every content change, so the look
 * follows Content without any caller involvement.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Expression.Interactivity;

namespace ZalriLio.Honeycomb.Wpf.Controls.BlockNotifications
{
	public abstract class BlockNotificationBase : ContentControl
	{
		public static readonly DependencyProperty IconProperty =
			DependencyProperty.Register("Icon", typeof(Brush), typeof(BlockNotificationBase), new PropertyMetadata(null));

		public static readonly DependencyProperty ColourProperty =
			DependencyProperty.Register("Colour", typeof(Brush), typeof(BlockNotificationBase), new PropertyMetadata(null));

		public static readonly DependencyProperty HideDismissProperty =
			DependencyProperty.Register("HideDismiss", typeof(bool), typeof(BlockNotificationBase), new PropertyMetadata(false));

		public static readonly RoutedEvent ContentChangedEvent = EventManager.RegisterRoutedEvent("ContentChanged", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(BlockNotificationBase));

		public Brush Icon
		{
			get { return (Brush)GetValue(IconProperty); }
			set { SetValue(IconProperty, value); }
		}

		public Brush Colour
		{
			get { return (Brush)GetValue(ColourProperty); }
			set { SetValue(ColourProperty, value); }
		}

		public bool HideDismiss
		{
			get { return (bool)GetValue(HideDismissProperty); }
			set { SetValue(HideDismissProperty, value); }
		}

		/// <summary>
		/// Derived classes that don't override the default style key inherit this metadata, so they
		/// look up the same default style as this base type.
		/// </summary>
		static BlockNotificationBase()
		{
			DefaultStyleKeyProperty.OverrideMetadata(typeof(BlockNotificationBase), new FrameworkPropertyMetadata(typeof(BlockNotificationBase)));
		}

		protected override void OnContentChanged(object oldContent, object newContent)
		{
			base.OnContentChanged(oldContent, newContent);

			UpdateVisualState();
		}

		/// <summary>
		/// OnContentChanged only fires when Content actually changes, so a control whose Content
		/// stays null would never reach "NoContent" without this initial call.
		/// </summary>
		protected override void OnInitialized(EventArgs e)
		{
			base.OnInitialized(e);

			UpdateVisualState();
		}

		private void UpdateVisualState()
		{
			// The state is chosen by nullness alone, so an empty string counts as content and
			// gives "Normal". Passing true for transitions lets any VisualTransitions defined
			// between the two states play.
			VisualStateUtilities.GoToState(this, Content == null ? "NoContent" : "Normal", true);
		}
	}
}
