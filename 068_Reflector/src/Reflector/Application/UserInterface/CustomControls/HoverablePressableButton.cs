/*
 * A WPF button subclass that stores seven extra brushes: one foreground for the normal state, and
 * a foreground, background and border brush each for the hover and pressed states. Each brush
 * follows the same four-part pattern: a registered dependency property, a CLR wrapper, a Direct
 * routed event, and a static change callback. When the property system reports a new effective
 * value, the callback raises that event with the old and new brushes. The class itself never reads
 * the brushes to paint anything. It only holds them for a style or template and announces changes
 * to listeners. The static constructor must point the default style key at this type so that such
 * a style is looked up instead of the plain Button one.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Reflector.Application.UserInterface.CustomControls;

namespace Reflector.Application.UserInterface.CustomControls
{
    internal class HoverablePressableButton : System.Windows.Controls.Button
    {
        /// <summary>
        /// C# runs the static field initializers, which register every property and event, before
        /// this body runs. Overriding the key makes WPF search the theme resources for a style
        /// keyed by this type instead of Button's. If no such style exists, the control gets no
        /// default template and renders nothing unless a style is supplied explicitly.
        /// </summary>
        static HoverablePressableButton()
        {
            // This OverrideMetadata call tells the system that this element wants to provide a style that is different than its base class.
            DefaultStyleKeyProperty.OverrideMetadata(typeof(HoverablePressableButton), new FrameworkPropertyMetadata(typeof(HoverablePressableButton)));
        }

        #region NormalForegroundBrushProperty

        /// <summary>
        /// The default of ControlTextBrush applies whenever no local value, style or binding
        /// supplies one. The default object is shared by every instance. The callback runs only
        /// when the effective value actually changes, not on every assignment.
        /// </summary>
        public static readonly DependencyProperty NormalForegroundBrushProperty =
                DependencyProperty.Register("NormalForegroundBrush", typeof(Brush), typeof(HoverablePressableButton),
                new PropertyMetadata(SystemColors.ControlTextBrush, OnNormalForegroundBrushChanged));

        /// <summary>
        /// XAML, bindings and styles call SetValue on the dependency property directly and bypass
        /// this wrapper. Any logic added to this getter or setter would therefore be skipped on
        /// those paths; put it in the change callback instead.
        /// </summary>
        public Brush NormalForegroundBrush
        {
            get { return (Brush)GetValue(NormalForegroundBrushProperty); }
            set { SetValue(NormalForegroundBrushProperty, value); }
        }

        /// <summary>
        /// Direct routing delivers the event only to handlers attached to this button itself. It
        /// neither bubbles to ancestors nor tunnels from them, so a parent cannot catch it by
        /// listening for it on itself.
        /// </summary>
        public static readonly RoutedEvent NormalForegroundBrushChangedEvent =
            EventManager.RegisterRoutedEvent("NormalForegroundBrushChanged", RoutingStrategy.Direct, typeof(RoutedPropertyChangedEventHandler<Brush>), typeof(HoverablePressableButton));

        /// <summary>
        /// Occurs when the NormalForegroundBrush property changes.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<Brush> NormalForegroundBrushChanged
        {
            // Handlers are stored in the element's routed-event handler store, keyed by the routed
            // event, rather than in a delegate field. This is why the custom add and remove
            // accessors are needed.
            add { AddHandler(NormalForegroundBrushChangedEvent, value); }
            remove { RemoveHandler(NormalForegroundBrushChangedEvent, value); }
        }

        /// <summary>
        /// The property system passes the owning object and the previous and new effective values.
        /// For example, changing the value from the ControlTextBrush default to Brushes.Red
        /// produces arguments with OldValue set to ControlTextBrush and NewValue set to Red.
        /// Setting Red a second time raises nothing, because the effective value did not change.
        /// </summary>
        private static void OnNormalForegroundBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HoverablePressableButton target = d as HoverablePressableButton;
            RoutedPropertyChangedEventArgs<Brush> changedArgs = new RoutedPropertyChangedEventArgs<Brush>(
                (Brush)e.OldValue, (Brush)e.NewValue);
            // RaiseEvent requires the arguments to name their routed event and throws if
            // RoutedEvent is left unset. Because of this, the assignment has to come before the
            // raise. It also decides which of the seven events fires, so copying this callback for
            // a new brush means changing this line too.
            changedArgs.RoutedEvent = HoverablePressableButton.NormalForegroundBrushChangedEvent;
            target.RaiseEvent(changedArgs);
        }
        #endregion NormalForegroundBrushProperty

        #region HoverBackgroundBrushProperty

        /// <summary>
        /// The hover background defaults to ControlBrush. Until a style or caller overrides it,
        /// hovering would show the ordinary system control face color. The callback below raises
        /// only HoverBackgroundBrushChanged.
        /// </summary>
        public static readonly DependencyProperty HoverBackgroundBrushProperty =
                DependencyProperty.Register("HoverBackgroundBrush", typeof(Brush), typeof(HoverablePressableButton),
                new PropertyMetadata(SystemColors.ControlBrush, OnHoverBackgroundBrushChanged));

        public Brush HoverBackgroundBrush
        {
            get { return (Brush)GetValue(HoverBackgroundBrushProperty); }
            set { SetValue(HoverBackgroundBrushProperty, value); }
        }

        /// <summary>
        /// This event is registered like the other brush events, as a Direct
        /// RoutedPropertyChangedEventHandler of Brush. Only handlers on this element receive it.
        /// </summary>
        public static readonly RoutedEvent HoverBackgroundBrushChangedEvent =
            EventManager.RegisterRoutedEvent("HoverBackgroundBrushChanged", RoutingStrategy.Direct, typeof(RoutedPropertyChangedEventHandler<Brush>), typeof(HoverablePressableButton));

        /// <summary>
        /// Occurs when the HoverBackgroundBrush property changes.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<Brush> HoverBackgroundBrushChanged
        {
            add { AddHandler(HoverBackgroundBrushChangedEvent, value); }
            remove { RemoveHandler(HoverBackgroundBrushChangedEvent, value); }
        }

        private static void OnHoverBackgroundBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HoverablePressableButton target = d as HoverablePressableButton;
            RoutedPropertyChangedEventArgs<Brush> changedArgs = new RoutedPropertyChangedEventArgs<Brush>(
                (Brush)e.OldValue, (Brush)e.NewValue);
            changedArgs.RoutedEvent = HoverablePressableButton.HoverBackgroundBrushChangedEvent;
            // As in every callback here, the event is raised synchronously on the thread that
            // changed the property, before SetValue returns to its caller.
            target.RaiseEvent(changedArgs);
        }
        #endregion HoverBackgroundBrushProperty

        #region HoverBorderBrushProperty

        /// <summary>
        /// The hover border and the pressed border both default to ActiveBorderBrush. Without
        /// overrides, hovering and pressing change nothing about the border.
        /// </summary>
        public static readonly DependencyProperty HoverBorderBrushProperty =
                DependencyProperty.Register("HoverBorderBrush", typeof(Brush), typeof(HoverablePressableButton),
                new PropertyMetadata(SystemColors.ActiveBorderBrush, OnHoverBorderBrushChanged));

        public Brush HoverBorderBrush
        {
            get { return (Brush)GetValue(HoverBorderBrushProperty); }
            set { SetValue(HoverBorderBrushProperty, value); }
        }

        public static readonly RoutedEvent HoverBorderBrushChangedEvent =
            EventManager.RegisterRoutedEvent("HoverBorderBrushChanged", RoutingStrategy.Direct, typeof(RoutedPropertyChangedEventHandler<Brush>), typeof(HoverablePressableButton));

        /// <summary>
        /// Occurs when the HoverBorderBrush property changes.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<Brush> HoverBorderBrushChanged
        {
            add { AddHandler(HoverBorderBrushChangedEvent, value); }
            remove { RemoveHandler(HoverBorderBrushChangedEvent, value); }
        }

        private static void OnHoverBorderBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HoverablePressableButton target = d as HoverablePressableButton;
            RoutedPropertyChangedEventArgs<Brush> changedArgs = new RoutedPropertyChangedEventArgs<Brush>(
                (Brush)e.OldValue, (Brush)e.NewValue);
            changedArgs.RoutedEvent = HoverablePressableButton.HoverBorderBrushChangedEvent;
            target.RaiseEvent(changedArgs);
        }
        #endregion HoverBorderBrushProperty

        #region HoverForegroundBrushProperty

        /// <summary>
        /// The hover foreground defaults to ControlTextBrush, the same brush as the normal
        /// foreground. The text color stays the same on hover unless this property is set.
        /// </summary>
        public static readonly DependencyProperty HoverForegroundBrushProperty =
                DependencyProperty.Register("HoverForegroundBrush", typeof(Brush), typeof(HoverablePressableButton),
                new PropertyMetadata(SystemColors.ControlTextBrush, OnHoverForegroundBrushChanged));

        public Brush HoverForegroundBrush
        {
            get { return (Brush)GetValue(HoverForegroundBrushProperty); }
            set { SetValue(HoverForegroundBrushProperty, value); }
        }

        public static readonly RoutedEvent HoverForegroundBrushChangedEvent =
            EventManager.RegisterRoutedEvent("HoverForegroundBrushChanged", RoutingStrategy.Direct, typeof(RoutedPropertyChangedEventHandler<Brush>), typeof(HoverablePressableButton));

        /// <summary>
        /// Occurs when the HoverForegroundBrush property changes.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<Brush> HoverForegroundBrushChanged
        {
            add { AddHandler(HoverForegroundBrushChangedEvent, value); }
            remove { RemoveHandler(HoverForegroundBrushChangedEvent, value); }
        }

        private static void OnHoverForegroundBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HoverablePressableButton target = d as HoverablePressableButton;
            RoutedPropertyChangedEventArgs<Brush> changedArgs = new RoutedPropertyChangedEventArgs<Brush>(
                (Brush)e.OldValue, (Brush)e.NewValue);
            changedArgs.RoutedEvent = HoverablePressableButton.HoverForegroundBrushChangedEvent;
            target.RaiseEvent(changedArgs);
        }
        #endregion HoverForegroundBrushProperty

        #region PressedBorderBrushProperty

        /// <summary>
        /// The pressed border brush uses the same default and the same raise pattern as the hover
        /// border. Its change callback fires only PressedBorderBrushChanged.
        /// </summary>
        public static readonly DependencyProperty PressedBorderBrushProperty =
                DependencyProperty.Register("PressedBorderBrush", typeof(Brush), typeof(HoverablePressableButton),
                new PropertyMetadata(SystemColors.ActiveBorderBrush, OnPressedBorderBrushChanged));

        public Brush PressedBorderBrush
        {
            get { return (Brush)GetValue(PressedBorderBrushProperty); }
            set { SetValue(PressedBorderBrushProperty, value); }
        }

        public static readonly RoutedEvent PressedBorderBrushChangedEvent =
            EventManager.RegisterRoutedEvent("PressedBorderBrushChanged", RoutingStrategy.Direct, typeof(RoutedPropertyChangedEventHandler<Brush>), typeof(HoverablePressableButton));

        /// <summary>
        /// Occurs when the PressedBorderBrush property changes.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<Brush> PressedBorderBrushChanged
        {
            add { AddHandler(PressedBorderBrushChangedEvent, value); }
            remove { RemoveHandler(PressedBorderBrushChangedEvent, value); }
        }

        private static void OnPressedBorderBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HoverablePressableButton target = d as HoverablePressableButton;
            RoutedPropertyChangedEventArgs<Brush> changedArgs = new RoutedPropertyChangedEventArgs<Brush>(
                (Brush)e.OldValue, (Brush)e.NewValue);
            changedArgs.RoutedEvent = HoverablePressableButton.PressedBorderBrushChangedEvent;
            target.RaiseEvent(changedArgs);
        }
        #endregion PressedBorderBrushProperty

        #region PressedBackgroundBrushProperty

        /// <summary>
        /// The pressed background defaults to ControlBrush, which matches the hover background
        /// default. With defaults only, the hover and pressed states look identical.
        /// </summary>
        public static readonly DependencyProperty PressedBackgroundBrushProperty =
                DependencyProperty.Register("PressedBackgroundBrush", typeof(Brush), typeof(HoverablePressableButton),
                new PropertyMetadata(SystemColors.ControlBrush, OnPressedBackgroundBrushChanged));

        public Brush PressedBackgroundBrush
        {
            get { return (Brush)GetValue(PressedBackgroundBrushProperty); }
            set { SetValue(PressedBackgroundBrushProperty, value); }
        }

        public static readonly RoutedEvent PressedBackgroundBrushChangedEvent =
            EventManager.RegisterRoutedEvent("PressedBackgroundBrushChanged", RoutingStrategy.Direct, typeof(RoutedPropertyChangedEventHandler<Brush>), typeof(HoverablePressableButton));

        /// <summary>
        /// Occurs when the PressedBackgroundBrush property changes.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<Brush> PressedBackgroundBrushChanged
        {
            add { AddHandler(PressedBackgroundBrushChangedEvent, value); }
            remove { RemoveHandler(PressedBackgroundBrushChangedEvent, value); }
        }

        private static void OnPressedBackgroundBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HoverablePressableButton target = d as HoverablePressableButton;
            RoutedPropertyChangedEventArgs<Brush> changedArgs = new RoutedPropertyChangedEventArgs<Brush>(
                (Brush)e.OldValue, (Brush)e.NewValue);
            changedArgs.RoutedEvent = HoverablePressableButton.PressedBackgroundBrushChangedEvent;
            target.RaiseEvent(changedArgs);
        }
        #endregion PressedBackgroundBrushProperty

        #region PressedForegroundBrushProperty

        /// <summary>
        /// The pressed foreground also defaults to ControlTextBrush. All three foreground
        /// properties therefore start equal, and only values supplied by a style or caller make
        /// them differ.
        /// </summary>
        public static readonly DependencyProperty PressedForegroundBrushProperty =
                DependencyProperty.Register("PressedForegroundBrush", typeof(Brush), typeof(HoverablePressableButton),
                new PropertyMetadata(SystemColors.ControlTextBrush, OnPressedForegroundBrushChanged));

        public Brush PressedForegroundBrush
        {
            get { return (Brush)GetValue(PressedForegroundBrushProperty); }
            set { SetValue(PressedForegroundBrushProperty, value); }
        }

        public static readonly RoutedEvent PressedForegroundBrushChangedEvent =
            EventManager.RegisterRoutedEvent("PressedForegroundBrushChanged", RoutingStrategy.Direct, typeof(RoutedPropertyChangedEventHandler<Brush>), typeof(HoverablePressableButton));

        /// <summary>
        /// Occurs when the PressedForegroundBrush property changes.
        /// </summary>
        public event RoutedPropertyChangedEventHandler<Brush> PressedForegroundBrushChanged
        {
            add { AddHandler(PressedForegroundBrushChangedEvent, value); }
            remove { RemoveHandler(PressedForegroundBrushChangedEvent, value); }
        }

        /// <summary>
        /// Any handler attached through PressedForegroundBrushChanged receives OldValue and
        /// NewValue as the previous and new effective brushes. Either one can be null if a null
        /// brush was assigned.
        /// </summary>
        private static void OnPressedForegroundBrushChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            HoverablePressableButton target = d as HoverablePressableButton;
            RoutedPropertyChangedEventArgs<Brush> changedArgs = new RoutedPropertyChangedEventArgs<Brush>(
                (Brush)e.OldValue, (Brush)e.NewValue);
            changedArgs.RoutedEvent = HoverablePressableButton.PressedForegroundBrushChangedEvent;
            target.RaiseEvent(changedArgs);
        }
        #endregion PressedForegroundBrushProperty

        /// <summary>
        /// The override only defers to Button's implementation. No named template parts are looked
        /// up here, so the control code holds no references to elements inside its template.
        /// </summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }
    }
}
