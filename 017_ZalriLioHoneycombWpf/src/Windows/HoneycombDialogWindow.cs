/*
 * Implements a dialog window with custom chrome. OnApplyTemplate finds the control box and caption
 * buttons and wires them to handlers, and UpdateWindowButtons sets their visibility from the
 * dependency properties and the current WindowState. OnSourceInitialized adds a message hook and
 * starts a WindowChromeWorker. Minimize, maximize, restore and the system menu all go through that
 * worker, and because it stays null until then, those actions do nothing earlier.
 * UpdateWindowButtons runs after property changes, template application, state changes and source
 * initialization, because either the template parts or the worker may exist first. WndProc reports
 * a bottom-right resize hit over a registered grip and passes every other message to the worker.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Shapes;
using ZalriLio.Honeycomb.Wpf.Controls;
using ZalriLio.Win32;
using static ZalriLio.Win32.Winuser;
using ZalriLio.Win32.WindowChrome;

namespace ZalriLio.Honeycomb.Wpf.Windows {
    /// <summary>
    /// These are the template parts the window looks for. Every lookup uses "as", so a part that is
    /// missing or of the wrong type comes back null.
    /// </summary>
    [TemplatePart(Name = PART_ControlBox, Type = typeof(Button))]
    [TemplatePart(Name = PART_Zalrilio_Logo, Type = typeof(ContentControl))]
    [TemplatePart(Name = PART_Minimize, Type = typeof(Button))]
    [TemplatePart(Name = PART_Maximise, Type = typeof(Button))]
    [TemplatePart(Name = PART_Restore, Type = typeof(Button))]
    [TemplatePart(Name = PART_Close, Type = typeof(Button))]
    [TemplatePart(Name = PART_Close_Icon, Type = typeof(Rectangle))]
    public class HoneycombDialogWindow : Window {
        /// <summary>
        /// The constants are shared by the TemplatePart attributes and the GetTemplateChild
        /// lookups, which keeps both using the same names.
        /// </summary>
        const string PART_ControlBox = "PART_ControlBox";
        const string PART_Zalrilio_Logo = "PART_Zalrilio_Logo";
        const string PART_Minimize = "PART_Minimize";
        const string PART_Maximise = "PART_Maximise";
        const string PART_Restore = "PART_Restore";
        const string PART_Close = "PART_Close";
        const string PART_Close_Icon = "PART_Close_Icon";

        /// <summary>
        /// Each of the five bool properties uses UpdateWindowButtons as its change callback, so
        /// toggling one refreshes the buttons straight away. By default the control box, minimize
        /// and maximize are shown, the logo is hidden and close is enabled.
        /// </summary>
        public static readonly DependencyProperty ShowControlBoxProperty = DependencyProperty.Register("ShowControlBox", typeof(bool), typeof(HoneycombDialogWindow), new PropertyMetadata(true, UpdateWindowButtons));
        public static readonly DependencyProperty ShowZalrilioLogoProperty = DependencyProperty.Register("ShowZalrilioLogo", typeof(bool), typeof(HoneycombDialogWindow), new PropertyMetadata(false, UpdateWindowButtons));
        public static readonly DependencyProperty ShowMinimizeBoxProperty = DependencyProperty.Register("ShowMinimizeBox", typeof(bool), typeof(HoneycombDialogWindow), new PropertyMetadata(true, UpdateWindowButtons));
        public static readonly DependencyProperty ShowMaximizeBoxProperty = DependencyProperty.Register("ShowMaximizeBox", typeof(bool), typeof(HoneycombDialogWindow), new PropertyMetadata(true, UpdateWindowButtons));
        public static readonly DependencyProperty DisableCloseButtonProperty = DependencyProperty.Register("DisableCloseButton", typeof(bool), typeof(HoneycombDialogWindow), new PropertyMetadata(false, UpdateWindowButtons));
        /// <summary>
        /// BlackIcon, ControlBoxBackground and ResizeGripBrush have no change callback, and nothing
        /// in this class reads them. They only take effect where the template binds to them.
        /// </summary>
        public static readonly DependencyProperty BlackIconProperty = DependencyProperty.Register("BlackIcon", typeof(ImageSource), typeof(HoneycombDialogWindow), new PropertyMetadata(null));
        public static readonly DependencyProperty ControlBoxBackgroundProperty = DependencyProperty.Register("ControlBoxBackground", typeof(Brush), typeof(HoneycombDialogWindow), new PropertyMetadata(Brushes.Transparent));
        public static readonly DependencyProperty ResizeGripBrushProperty = DependencyProperty.Register("ResizeGripBrush", typeof(Brush), typeof(HoneycombDialogWindow), new PropertyMetadata(Brushes.White));

        /// <summary>
        /// The worker is created in OnSourceInitialized. Until then it is null, which is why each
        /// use of it is null-conditional.
        /// </summary>
        WindowChromeWorker m_WindowChromeWorker;
        Button m_ControlBox;
        ContentControl m_ZalrilioLogo;
        Button m_MinimizeButton;
        Button m_MaximiseButton;
        Button m_RestoreButton;
        Button m_CloseButton;
        Rectangle m_CloseIcon;
        /// <summary>
        /// SetResizeThumb and ClearResizeThumb maintain this reference, and WndProc reads it during
        /// hit testing.
        /// </summary>
        HoneycombResizeGrip m_ResizeThumb;

        /// <summary>
        /// This static callback forwards to the instance overload, so a change to any of the five
        /// bool properties re-runs the same visibility logic.
        /// </summary>
        private static void UpdateWindowButtons(DependencyObject dependencyObject, DependencyPropertyChangedEventArgs dependencyPropertyChangedEventArgs) {
            (dependencyObject as HoneycombDialogWindow).UpdateWindowButtons();
        }

        static HoneycombDialogWindow() {
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HoneycombDialogWindow), new FrameworkPropertyMetadata(typeof(HoneycombDialogWindow)));
        }

        public Brush ResizeGripBrush {
            get { return (Brush)GetValue(ResizeGripBrushProperty); }
            set { SetValue(ResizeGripBrushProperty, value); }
        }

        public Brush ControlBoxBackground {
            get { return (Brush)GetValue(ControlBoxBackgroundProperty); }
            set { SetValue(ControlBoxBackgroundProperty, value); }
        }
        
        public ImageSource BlackIcon {
            get { return (ImageSource)GetValue(BlackIconProperty); }
            set { SetValue(BlackIconProperty, value); }
        }

        public bool ShowControlBox {
            get { return (bool) GetValue(ShowControlBoxProperty); }
            set { SetValue(ShowControlBoxProperty, value); }
        }

        public bool ShowZalrilioLogo {
            get { return (bool)GetValue(ShowZalrilioLogoProperty); }
            set { SetValue(ShowZalrilioLogoProperty, value); }
        }
        
        public bool ShowMinimizeBox {
            get { return (bool)GetValue(ShowMinimizeBoxProperty); }
            set { SetValue(ShowMinimizeBoxProperty, value); }
        }

        public bool ShowMaximizeBox {
            get { return (bool)GetValue(ShowMaximizeBoxProperty); }
            set { SetValue(ShowMaximizeBoxProperty, value); }
        }

        public bool DisableCloseButton {
            get { return (bool)GetValue(DisableCloseButtonProperty); }
            set { SetValue(DisableCloseButtonProperty, value); }
        }

        /// <summary>
        /// Returns null until the window handle exists and OnSourceInitialized has started the
        /// worker.
        /// </summary>
        public WindowChromeWorker WindowChromeWorker { 
            get { return m_WindowChromeWorker; }
        }

        /// <summary>
        /// A template can be applied more than once. Handlers are therefore removed from the old
        /// parts first, so that replaced buttons stop acting on this window and reused ones are not
        /// subscribed twice.
        /// </summary>
        public override void OnApplyTemplate()
        {
            if (m_ControlBox != null) {
                m_ControlBox.PreviewMouseLeftButtonDown -= ControlBoxMouseDown;
                m_ControlBox.MouseRightButtonDown -= ControlBoxMouseDown;
            }
            if (m_MinimizeButton != null)
                m_MinimizeButton.Click -= Minimize;
            if (m_MaximiseButton != null)
                m_MaximiseButton.Click -= Maximize;
            if (m_RestoreButton != null)
                m_RestoreButton.Click -= Restore;
            if (m_CloseButton != null)
                m_CloseButton.Click -= CloseWindow;

            m_ControlBox = GetTemplateChild(PART_ControlBox) as Button;
            m_ZalrilioLogo = GetTemplateChild(PART_Zalrilio_Logo) as ContentControl;
            m_MinimizeButton = GetTemplateChild(PART_Minimize) as Button;
            m_MaximiseButton = GetTemplateChild(PART_Maximise) as Button;
            m_RestoreButton = GetTemplateChild(PART_Restore) as Button;
            m_CloseButton = GetTemplateChild(PART_Close) as Button;

            m_CloseIcon = GetTemplateChild(PART_Close_Icon) as Rectangle;

            // The left press is caught through the tunnelling Preview event because Button handles
            // MouseLeftButtonDown itself for Click, and the bubbling event would then not reach
            // this handler. The right button is not handled that way, so its normal event is
            // enough.
            if (m_ControlBox != null) {
                m_ControlBox.PreviewMouseLeftButtonDown += ControlBoxMouseDown;
                m_ControlBox.MouseRightButtonDown += ControlBoxMouseDown;
            }
            if (m_MinimizeButton != null)
                m_MinimizeButton.Click += Minimize;
            if (m_MaximiseButton != null)
                m_MaximiseButton.Click += Maximize;
            if (m_RestoreButton != null)
                m_RestoreButton.Click += Restore;
            if (m_CloseButton != null)
                m_CloseButton.Click += CloseWindow;

            // Once the new parts are found, this applies the current property values and window
            // state to them.
            UpdateWindowButtons();
 
            base.OnApplyTemplate();
        }

        /// <summary>
        /// Decides what a press on the control box does. A left double click closes the window. A
        /// single left click opens the system menu at the box's bottom-left corner: a 24-high box
        /// at window point (4,4) gives (4,28). A right click opens the menu at the pointer.
        /// </summary>
        void ControlBoxMouseDown(object sender, MouseButtonEventArgs e) {
            // Double clicking on the icon closes the window
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2) {
                Close();
                return;
            }

            if (m_ControlBox != null && (e.ChangedButton == MouseButton.Left || e.ChangedButton == MouseButton.Right)) {
                Point showPoint;
                
                if (e.ChangedButton == MouseButton.Left) {
                    // Show the window menu just below the control box
                    showPoint = m_ControlBox.TranslatePoint(new Point(0, m_ControlBox.ActualHeight), this);
                } else {
                    // Show the window menu where the mouse was right clicked.
                    showPoint = e.GetPosition(this);
                }
                // Convert to screen coordinates
                var screenPoint = PointToScreen(showPoint);
                // The point is cast from device pixels to int, dropping any fraction. With no
                // worker yet, no menu appears.
                m_WindowChromeWorker?.ShowSystemMenu(
                   (int)screenPoint.X,
                   (int)screenPoint.Y
                );
            }            
        }

        void CloseWindow(object sender, RoutedEventArgs e) {
            Close();
        }

        void Restore(object sender, RoutedEventArgs e) {
            m_WindowChromeWorker?.Restore();
        }

        void Maximize(object sender, RoutedEventArgs e) {
            m_WindowChromeWorker?.Maximize();
        }

        void Minimize(object sender, RoutedEventArgs e) {
            m_WindowChromeWorker?.Minimize();
        }

        /// <summary>
        /// A state change alters which of minimize, maximize and restore should appear, so the
        /// buttons are refreshed before the base class raises StateChanged.
        /// </summary>
        protected override void OnStateChanged(EventArgs e) {
            UpdateWindowButtons();
            base.OnStateChanged(e);
        }

        /// <summary>
        /// Sets the button states for the current window. In Normal state, minimize and maximize
        /// are shown. In Maximized state, minimize and restore are shown. In Minimized state, all
        /// three are hidden. When ShowMaximizeBox is false, neither maximize nor restore appears in
        /// any state.
        /// </summary>
        void UpdateWindowButtons() {
            if (m_ControlBox != null)
                m_ControlBox.Visibility = ShowControlBox ? Visibility.Visible : Visibility.Collapsed;
            if (m_ZalrilioLogo != null)
                m_ZalrilioLogo.Visibility = ShowZalrilioLogo ? Visibility.Visible : Visibility.Collapsed;

            if (m_MinimizeButton != null)
                m_MinimizeButton.Visibility = ShowMinimizeBox && WindowState != WindowState.Minimized ? Visibility.Visible : Visibility.Collapsed;
            if (m_MaximiseButton != null)
                m_MaximiseButton.Visibility = ShowMaximizeBox && WindowState == WindowState.Normal ? Visibility.Visible : Visibility.Collapsed;
            if (m_RestoreButton != null)
                m_RestoreButton.Visibility = ShowMaximizeBox && WindowState == WindowState.Maximized ? Visibility.Visible : Visibility.Collapsed;
            // A disabled close button also shows a grey icon instead of a white one. The grey
            // brush is parsed again from its hex string on every call.
            if (m_CloseButton != null) {
                m_CloseButton.IsEnabled = !DisableCloseButton;
                var grey = (SolidColorBrush)new BrushConverter().ConvertFrom("#767676");

                m_CloseIcon.Fill = DisableCloseButton ? grey : Brushes.White;
            }

            // Also passes the minimize and maximize flags to the chrome worker, keeping it in step
            // with the visible buttons.
            if (m_WindowChromeWorker != null) {
                m_WindowChromeWorker.ShowMaximizeBox = ShowMaximizeBox;
                m_WindowChromeWorker.ShowMinimizeBox = ShowMinimizeBox;
            }
        }

        /// <summary>
        /// The hook is added before the worker is assigned. WndProc's null-conditional forward
        /// covers any messages that arrive in between.
        /// </summary>
        protected override void OnSourceInitialized(EventArgs e) {
            var source = PresentationSource.FromVisual(this) as HwndSource;
            if (source != null) {
                source.AddHook(WndProc);
                m_WindowChromeWorker = WindowChromeWorker.Start(source.Handle);
                // Sets the worker's glow size to 6 in each direction and gives it a border colour
                // and glow colour for the active and the inactive state. The inactive border is a
                // darker tone of the active one, and the glow alpha is 75 when active and 0 when
                // inactive.
                m_WindowChromeWorker.GlowHeight = 6;
                m_WindowChromeWorker.GlowWidth = 6;

                m_WindowChromeWorker.ActiveBorderColor = new Windef.COLORREF {
                    R = 53, G = 118, B = 198
                };
                m_WindowChromeWorker.ActiveGlowColor = new Windef.COLORREF {
                    R = 55, G = 55, B = 55
                };
                m_WindowChromeWorker.ActiveGlowAlpha = 75;
            
                m_WindowChromeWorker.InactiveBorderColor = new Windef.COLORREF {
                    R = 42, G = 94, B = 157
                };
                m_WindowChromeWorker.InactiveGlowColor = new Windef.COLORREF {
                    R = 55, G = 55, B = 55
                };
                m_WindowChromeWorker.InactiveGlowAlpha = 0;

                // This runs again because the template may have been applied before the worker
                // existed, and the worker still needs the minimize and maximize flags.
                UpdateWindowButtons();
            }
            base.OnSourceInitialized(e);
        }

        /// <summary>
        /// Intercepts WM_NCHITTEST. Any point that lands on the registered resize grip is reported
        /// as the bottom-right resize corner, but only while ResizeMode is CanResizeWithGrip.
        /// </summary>
        IntPtr WndProc(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam, ref bool handled) {
            if (msg == (int) WindowMessage.WM_NCHITTEST) {
                if (m_ResizeThumb != null && ResizeMode == ResizeMode.CanResizeWithGrip) {
                    // lParam packs the screen x into its low 16 bits and the screen y into its
                    // high 16 bits, and both are signed. Casting to short keeps negative
                    // coordinates on monitors to the left of or above the primary one: 0x0010FFF6
                    // gives x = -10 and y = 16.
                    var point = new Point(unchecked((short)(long)lParam), unchecked((short)((long)lParam >> 16)));
                    // Converts the screen point into the grip's own coordinates. The edges count
                    // as inside, so a point from 0 up to the grip's ActualWidth and ActualHeight
                    // is a hit.
                    var relativePoint = m_ResizeThumb.PointFromScreen(point);
                    if (relativePoint.X >= 0 && relativePoint.X <= m_ResizeThumb.ActualWidth && relativePoint.Y >= 0 && relativePoint.Y <= m_ResizeThumb.ActualHeight) {
                        handled = true;
                        return (IntPtr) Windef.HitTest.HTBOTTOMRIGHT;
                    }
                }
            }
            // Points that miss the grip, and all other messages, go to the worker, which sets
            // handled. With no worker, zero is returned and handled stays as it was.
            return m_WindowChromeWorker?.WndProc(hwnd, msg, wParam, lParam, out handled) ?? IntPtr.Zero;
        }

        /// <summary>
        /// Replaces any grip registered earlier. Only one grip is tested at a time.
        /// </summary>
        public void SetResizeThumb(HoneycombResizeGrip honeycombResizeGrip) {
            m_ResizeThumb = honeycombResizeGrip;
        }

        /// <summary>
        /// The reference is cleared only if this grip is still the registered one. That way a grip
        /// that unregisters late cannot remove a newer grip's registration.
        /// </summary>
        public void ClearResizeThumb(HoneycombResizeGrip honeycombResizeGrip) {
            if (m_ResizeThumb == honeycombResizeGrip) {
                m_ResizeThumb = null;
            }
        }
    }
}
