/*
 * A button that, on click, opens a help popup beside itself, with a header thumb to drag the popup
 * and a resize thumb to change its size. OnApplyTemplate finds the popup, the close button and
 * both thumbs by part name and wires their events. The move, resize and close handlers check for a
 * missing popup, so a template without that part makes them do nothing. The popup's width comes
 * from HelpWidth each time it opens, and its height follows its content until the user resizes it.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ZalriLio.Honeycomb.Wpf.Controls
{
    [TemplatePart(Name = PART_Popup, Type = typeof(Popup))]
    [TemplatePart(Name = PART_CloseButton, Type = typeof(Button))]
    [TemplatePart(Name = PART_ResizeThumb, Type = typeof(Thumb))]
    [TemplatePart(Name = PART_HeaderThumb, Type = typeof(Thumb))]
    public class InteractiveHelp : ButtonBase
    {
        #region Member fields
        private const string PART_Popup = "PART_Popup";
        private const string PART_CloseButton = "PART_CloseButton";
        private const string PART_ResizeThumb = "PART_ResizeThumb";
        private const string PART_HeaderThumb = "PART_HeaderThumb";
        /// <summary>
        /// Shares HeaderedContentControl's Header property through AddOwner in the static
        /// constructor, so templates can treat Header as they would on a headered control.
        /// </summary>
        public static readonly DependencyProperty HeaderProperty;
        /// <summary>
        /// Width in device-independent units, applied to the popup each time it opens; the default
        /// is 350.
        /// </summary>
        public static readonly DependencyProperty HelpWidthProperty =
            DependencyProperty.Register("HelpWidth", typeof (float), typeof (InteractiveHelp), new PropertyMetadata(350f));

        private Popup m_Popup;
        private Button m_CloseButton;
        private Thumb m_ResizeThumb;
        private Thumb m_HeaderThumb;
        #endregion
        #region .ctor/Init

        static InteractiveHelp()
        {
            DefaultStyleKeyProperty.OverrideMetadata(typeof (InteractiveHelp),
                                                     new FrameworkPropertyMetadata(typeof (
                                                                                       InteractiveHelp)));
            HeaderProperty = HeaderedContentControl.HeaderProperty.AddOwner(typeof (InteractiveHelp),
                                                                            new FrameworkPropertyMetadata(null));
        }

        #endregion
        #region Properties

        public object Header
        {
            get { return GetValue(HeaderProperty); }
            set { SetValue(HeaderProperty, value); }
        }

        public float HelpWidth
        {
            get { return (float) GetValue(HelpWidthProperty); }
            set { SetValue(HelpWidthProperty, value); }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Detaching from the previous parts before looking up new ones prevents double
        /// subscription when the template is reapplied. It also stops old parts from driving this
        /// control.
        /// </summary>
        public override void OnApplyTemplate()
        {
            // Unsubscribe any existing event handlers
            if (m_CloseButton != null)
                m_CloseButton.Click -= ClosePopup;

            if (m_ResizeThumb != null)
                m_ResizeThumb.DragDelta -= ResizeWindow;

            if (m_HeaderThumb != null)
                m_HeaderThumb.DragDelta -= MoveWindow;

            if (m_Popup != null)
                m_Popup.MouseDown -= PopupMouseDown;

            // Get the newly loaded template objects
            m_Popup = GetTemplateChild(PART_Popup) as Popup;
            m_CloseButton = GetTemplateChild(PART_CloseButton) as Button;
            m_ResizeThumb = GetTemplateChild(PART_ResizeThumb) as Thumb;
            m_HeaderThumb = GetTemplateChild(PART_HeaderThumb) as Thumb;

            // Subscribe to new event handlers
            if (m_Popup != null)
                m_Popup.MouseDown += PopupMouseDown;

            if (m_CloseButton != null)
                m_CloseButton.Click += ClosePopup;

            if (m_ResizeThumb != null)
                m_ResizeThumb.DragDelta += ResizeWindow;

            if (m_HeaderThumb != null)
                m_HeaderThumb.DragDelta += MoveWindow;

            base.OnApplyTemplate();
        }

        private void PopupMouseDown(object sender, MouseButtonEventArgs e)
        {
            // When the window is clicked, stop it being interpreted as a click outside to close
            e.Handled = true;
        }

        /// <summary>
        /// Each axis is checked separately, so the popup stops at zero offset on one axis while it
        /// can still move on the other. For example, a vertical offset of 10 with a change of -15
        /// gives -5, so the vertical offset stays at 10.
        /// </summary>
        private void MoveWindow(object sender, DragDeltaEventArgs e)
        {
            if (m_Popup == null)
                return;

            double newTop = m_Popup.VerticalOffset + e.VerticalChange;
            double newLeft = m_Popup.HorizontalOffset + e.HorizontalChange;

            if (newTop >= 0) m_Popup.VerticalOffset += e.VerticalChange;
            if (newLeft >= 0) m_Popup.HorizontalOffset += e.HorizontalChange;
        }

        private void ResizeWindow(object sender, DragDeltaEventArgs e)
        {
            if (m_Popup == null)
                return;

            // Uses the child's rendered size rather than the popup's Height, which is NaN after
            // opening. With a rendered width of 350 and a drag of +20, the new width is 370, and
            // it is applied only if it is at least MinWidth.
            Size renderSize = m_Popup.Child.RenderSize;

            double newWidth = renderSize.Width + e.HorizontalChange;
            double newHeight = renderSize.Height + e.VerticalChange;

            if (newHeight >= m_Popup.MinHeight)
                m_Popup.Height = newHeight;
            if (newWidth >= m_Popup.MinWidth)
                m_Popup.Width = newWidth;
        }

        private void ClosePopup(object sender, RoutedEventArgs routedEventArgs)
        {
            if (m_Popup != null)
                if (m_Popup.IsOpen)
                    m_Popup.IsOpen = false;
        }

        protected override void OnClick()
        {
            base.OnClick();

            // Open the popup...
            if (m_Popup != null)
            {
                m_Popup.Width = HelpWidth;
                // NaN lets the height follow the content again, discarding any height left from an
                // earlier resize.
                m_Popup.Height = double.NaN;
                m_Popup.InvalidateMeasure();

                // Screen position of the button's top-right corner; absolute placement then puts
                // the popup's top-left corner at that point.
                Point position = PointToScreen(new Point(ActualWidth, 0));

                m_Popup.Placement = PlacementMode.Absolute;
                m_Popup.HorizontalOffset = position.X;
                m_Popup.VerticalOffset = position.Y;
                m_Popup.IsOpen = true;
            }
        }

        #endregion
    }
}
