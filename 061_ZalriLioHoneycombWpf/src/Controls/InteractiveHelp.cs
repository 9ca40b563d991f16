using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ZalriLio.Honeycomb.Wpf.Controls
{
	/// <summary>
	/// Button that opens a popup to its right on click; the template may omit any named part, and
	/// each missing part simply disables its feature.
	/// </summary>
	[TemplatePart(Name = PART_Popup, Type = typeof(Popup))]
	[TemplatePart(Name = PART_CloseButton, Type = typeof(Button))]
	[TemplatePart(Name = PART_ResizeThumb, Type = typeof(Thumb))]
	[TemplatePart(Name = PART_HeaderThumb, Type = typeof(Thumb))]
	public class InteractiveHelp : ButtonBase
	{
		private const string PART_Popup = "PART_Popup";
		private const string PART_CloseButton = "PART_CloseButton";
		private const string PART_ResizeThumb = "PART_ResizeThumb";
		private const string PART_HeaderThumb = "PART_HeaderThumb";

		private Popup m_Popup;
		private Button m_CloseButton;
		private Thumb m_ResizeThumb;
		private Thumb m_HeaderThumb;

		public static readonly DependencyProperty HeaderProperty;
		public static readonly DependencyProperty HelpWidthProperty = DependencyProperty.Register("HelpWidth", typeof(float), typeof(InteractiveHelp), new PropertyMetadata(350f));

		static InteractiveHelp()
		{
			FrameworkElement.DefaultStyleKeyProperty.OverrideMetadata(typeof(InteractiveHelp), new FrameworkPropertyMetadata(typeof(InteractiveHelp)));
			HeaderProperty = HeaderedContentControl.HeaderProperty.AddOwner(typeof(InteractiveHelp), new FrameworkPropertyMetadata(null));
		}

		public object Header
		{
			get { return GetValue(HeaderProperty); }
			set { SetValue(HeaderProperty, value); }
		}

		public float HelpWidth
		{
			get { return (float)GetValue(HelpWidthProperty); }
			set { SetValue(HelpWidthProperty, value); }
		}

		/// <summary>
		/// Handlers are detached from the previous template's parts first, so re-templating never
		/// leaves old parts wired or doubles the handlers on new ones.
		/// </summary>
		public override void OnApplyTemplate()
		{
			if (m_CloseButton != null)
			{
				m_CloseButton.Click -= ClosePopup;
			}

			if (m_ResizeThumb != null)
			{
				m_ResizeThumb.DragDelta -= ResizeWindow;
			}

			if (m_HeaderThumb != null)
			{
				m_HeaderThumb.DragDelta -= MoveWindow;
			}

			if (m_Popup != null)
			{
				m_Popup.MouseDown -= PopupMouseDown;
			}

			m_Popup = GetTemplateChild(PART_Popup) as Popup;
			m_CloseButton = GetTemplateChild(PART_CloseButton) as Button;
			m_ResizeThumb = GetTemplateChild(PART_ResizeThumb) as Thumb;
			m_HeaderThumb = GetTemplateChild(PART_HeaderThumb) as Thumb;

			if (m_Popup != null)
			{
				m_Popup.MouseDown += PopupMouseDown;
			}

			if (m_CloseButton != null)
			{
				m_CloseButton.Click += ClosePopup;
			}

			if (m_ResizeThumb != null)
			{
				m_ResizeThumb.DragDelta += ResizeWindow;
			}

			if (m_HeaderThumb != null)
			{
				m_HeaderThumb.DragDelta += MoveWindow;
			}

			base.OnApplyTemplate();
		}

		/// <summary>
		/// Marks clicks inside the popup as handled so they don't route on past the popup to its
		/// owner.
		/// </summary>
		private void PopupMouseDown(object sender, MouseButtonEventArgs e)
		{
			e.Handled = true;
		}

		private void MoveWindow(object sender, DragDeltaEventArgs e)
		{
			if (m_Popup == null)
				return;
			// Move the window
			double newVerticalOffset = m_Popup.VerticalOffset + e.VerticalChange;
			double newHorizontalOffset = m_Popup.HorizontalOffset + e.HorizontalChange;
			// A drag that would push either offset below zero is ignored on that axis only, so the
			// popup can still slide along the other one.
			if (newVerticalOffset >= 0)
				m_Popup.VerticalOffset = newVerticalOffset;
			if (newHorizontalOffset >= 0)
				m_Popup.HorizontalOffset = newHorizontalOffset;
		}

		/// <summary>
		/// Resizing starts from the rendered child size, not Width/Height, which may be NaN after
		/// OnClick resets the height.
		/// </summary>
		private void ResizeWindow(object sender, DragDeltaEventArgs e)
		{
			if (m_Popup == null)
				return;
			// Use the actual size, as Popup always lies about its size :-(
			Size currentSize = m_Popup.Child.RenderSize;
			double newWidth = currentSize.Width + e.HorizontalChange;
			double newHeight = currentSize.Height + e.VerticalChange;
			// Each axis is checked against the popup minimum on its own; a drag below the minimum
			// leaves that dimension unchanged.
			if (newHeight >= m_Popup.MinHeight)
				m_Popup.Height = newHeight;
			if (newWidth >= m_Popup.MinWidth)
				m_Popup.Width = newWidth;
		}

		private void ClosePopup(object sender, RoutedEventArgs routedEventArgs)
		{
			if ((m_Popup != null) && (m_Popup.IsOpen))
			{
				m_Popup.IsOpen = false;
			}
		}

		protected override void OnClick()
		{
			base.OnClick();

			if (m_Popup != null)
			{
				// Apply the configured HelpWidth and reset the height to allow it to change up to a maximum height
				m_Popup.Width = HelpWidth;
				// NaN lets the height size to content again, within any maximum the popup sets,
				// each time it is reopened.
				m_Popup.Height = double.NaN;
				// HACK: BUG IN WPF! Setting Height to NaN doesn't force the popup size to be recalculated.
				// Strange places also fail: Re-setting IsOpen = false, IsOpen = true, or setting
				// Width = double.NaN (no, really).
				m_Popup.InvalidateMeasure();

				// Calculate the screen position, and open as an absolute position, because...
				// Placement="Top" ... ends up behind the top of the tile
				// Placement="Right" ... starts off screen to the left of the dialog
				Point revealPoint = this.PointToScreen(new Point(this.ActualWidth, 0));
				// Absolute placement makes the offsets screen coordinates; MoveWindow relies on
				// this when it adjusts them.
				m_Popup.Placement = PlacementMode.Absolute;
				m_Popup.HorizontalOffset = revealPoint.X;
				m_Popup.VerticalOffset = revealPoint.Y;

				m_Popup.IsOpen = true;
			}
		}
	}
}
