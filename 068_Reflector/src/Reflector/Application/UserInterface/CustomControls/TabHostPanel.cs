/*
 * Hosts a horizontally scrolling strip of tabs driven by a TabHostViewModel, and exposes the
 * model's selection, tab count and back/forward availability as dependency properties with
 * matching routed events. OnApplyTemplate finds the optional template parts, hooks their events
 * once and assigns a fresh view model, whose change callback subscribes to the model and fills the
 * tab list. Scrolling takes three routes that all end in a ScrollViewer offset: mouse drag with
 * momentum ticks after release, held scroll buttons that repeat on a timer, and animation of
 * HorizontalViewportOffset. m_BlockScrollEvents keeps the two-way sync between that property and
 * the scroll viewer from echoing. Closing raises a vetoable tunnelling preview before the bubbling
 * closed event.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using Annotations;
using App.Resources;
using Reflector.Application.UserInterface.ComponentModel;
using Reflector.Application.Util;
using ReflectorCustomDialog.FeatureReporting;

namespace Reflector.Application.UserInterface.CustomControls;

internal class TabHostPanel : Control
{
	/// <summary>
	/// Backing field for IsTemplateApplied; once true, later template applications skip the part
	/// lookup and event hookup.
	/// </summary>
	private bool ei;

	/// <summary>
	/// Velocity is in pixels per frame. Each momentum tick moves the velocity this much toward
	/// zero, and a release slower than this starts no momentum at all.
	/// </summary>
	private const double s_MomentumDeceleration = 2.0;

	/// <summary>
	/// Nominal frame length. It is the momentum timer interval and the unit that measured drag
	/// velocities are scaled to.
	/// </summary>
	private const int s_MillisecondsPerFrame = 16;

	/// <summary>
	/// Shown over a scrollable viewer when no drag is in progress; the static constructor falls
	/// back to the arrow cursor if loading fails.
	/// </summary>
	private static readonly Cursor s_HandOpen;

	/// <summary>
	/// Shown while dragging; the fallback is the west-east scroll cursor.
	/// </summary>
	private static readonly Cursor s_HandGrab;

	private ScrollViewer m_ScrollViewer;

	private Panel m_TabHostPanel;

	private Button m_ScrollLeft;

	private Button m_ScrollRight;

	private ComboBox m_TabsItemList;

	/// <summary>
	/// Re-entrancy guard for the offset sync. It is set while one side writes the other, so
	/// ScrollChanged and OnHorizontalViewportOffsetChanged do not bounce the value back and forth.
	/// </summary>
	private bool m_BlockScrollEvents;

	/// <summary>
	/// Non-null only while a scroll button is held, from InitiateScroll until
	/// EnsureRepeatScrollTimerDisposed. The click handlers read it to avoid scrolling twice.
	/// </summary>
	private NonBoSTimer m_RepeatScrollTimer;

	/// <summary>
	/// Direction used by Scroll on each repeat tick.
	/// </summary>
	private bool m_ScrollToTheLeft;

	/// <summary>
	/// True from a qualifying left press on the viewer until the left button is released. It gates
	/// MouseMove and stops ScrollChanged from resetting the grab cursor.
	/// </summary>
	private bool m_IsDragScrollInProgress;

	/// <summary>
	/// Pointer position at the press, in this control's coordinates; every move is measured from
	/// here, not from the previous move.
	/// </summary>
	private Point m_DragOrigin;

	/// <summary>
	/// Scroll offset at the press; MouseMove subtracts the pointer's travel from it.
	/// </summary>
	private double m_DragHorizontalOffsetOrigin;

	/// <summary>
	/// Signed pixels per frame. A positive value means the offset is decreasing, which is why
	/// DoMomentumScroll subtracts it from the offset.
	/// </summary>
	private double m_DragScrollVelocity;

	/// <summary>
	/// Time of the last velocity sample, used to scale velocity when moves arrive more than one
	/// frame apart.
	/// </summary>
	private long m_LastVelocityMeasurementTimeMillis;

	/// <summary>
	/// Created on release when velocity is high enough. It is disposed when velocity reaches or
	/// crosses zero, on a new press, or when any button-driven scroll starts.
	/// </summary>
	private NonBoSTimer m_MomentumScrollTimer;

	/// <summary>
	/// Animatable mirror of the viewer's horizontal offset; the scroll helpers animate this
	/// property to move the strip.
	/// </summary>
	public static readonly DependencyProperty HorizontalViewportOffsetProperty;

	public static readonly DependencyProperty TabCountProperty;

	public static readonly RoutedEvent TabCountChangedEvent;

	public static readonly DependencyProperty ViewModelProperty;

	public static readonly RoutedEvent ViewModelChangedEvent;

	public static readonly DependencyProperty SelectedItemProperty;

	public static readonly RoutedEvent SelectedItemChangedEvent;

	public static readonly DependencyProperty EmptyMessageTextProperty;

	public static readonly RoutedEvent EmptyMessageTextChangedEvent;

	/// <summary>
	/// The keys stay private so the navigation flags are read-only to callers; only the view model
	/// handlers set them.
	/// </summary>
	private static readonly DependencyPropertyKey CanNavigateBackPropertyKey;

	public static readonly DependencyProperty CanNavigateBackProperty;

	public static readonly RoutedEvent CanNavigateBackChangedEvent;

	private static readonly DependencyPropertyKey CanNavigateForwardPropertyKey;

	public static readonly DependencyProperty CanNavigateForwardProperty;

	public static readonly RoutedEvent CanNavigateForwardChangedEvent;

	public static readonly RoutedEvent TabHostClosedEvent;

	/// <summary>
	/// Tunnels ahead of TabHostClosedEvent and lets any handler veto the close.
	/// </summary>
	public static readonly RoutedEvent PreviewTabHostClosedEvent;

	/// <summary>
	/// Registers every property and routed event under names read from StringTable2, then loads
	/// both cursors from manifest resources. The TabCount and EmptyMessageText change events route
	/// directly; the other change events bubble.
	/// </summary>
	static TabHostPanel()
	{
		HorizontalViewportOffsetProperty = DependencyProperty.Register((string)StringTable2.DecodeSegment113(), typeof(double), typeof(TabHostPanel), new PropertyMetadata(0.0, OnHorizontalViewportOffsetChanged));
		TabCountProperty = DependencyProperty.Register((string)StringTable2.DecodeSegment114(), typeof(int), typeof(TabHostPanel), new PropertyMetadata(0, OnTabCountChanged));
		TabCountChangedEvent = EventManager.RegisterRoutedEvent((string)StringTable2.DecodeSegment115(), RoutingStrategy.Direct, typeof(RoutedPropertyChangedEventHandler<int>), typeof(TabHostPanel));
		ViewModelProperty = DependencyProperty.Register((string)StringTable2.DecodeSegment116(), typeof(TabHostViewModel), typeof(TabHostPanel), new PropertyMetadata(null, OnViewModelChanged));
		ViewModelChangedEvent = EventManager.RegisterRoutedEvent((string)StringTable2.DecodeSegment117(), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<TabHostViewModel>), typeof(TabHostPanel));
		SelectedItemProperty = DependencyProperty.Register((string)StringTable2.DecodeSegment108(), typeof(ITabModel), typeof(TabHostPanel), new PropertyMetadata(null, OnSelectedItemChanged));
		SelectedItemChangedEvent = EventManager.RegisterRoutedEvent((string)StringTable2.DecodeSegment118(), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<ITabModel>), typeof(TabHostPanel));
		EmptyMessageTextProperty = DependencyProperty.Register((string)StringTable2.DecodeSegment119(), typeof(string), typeof(TabHostPanel), new PropertyMetadata(StringTable2.DecodeSegment120(), OnEmptyMessageTextChanged));
		EmptyMessageTextChangedEvent = EventManager.RegisterRoutedEvent((string)StringTable2.DecodeSegment121(), RoutingStrategy.Direct, typeof(RoutedPropertyChangedEventHandler<string>), typeof(TabHostPanel));
		CanNavigateBackPropertyKey = DependencyProperty.RegisterReadOnly((string)StringTable2.DecodeSegment122(), typeof(bool), typeof(TabHostPanel), new PropertyMetadata(false, OnCanNavigateBackChanged));
		CanNavigateBackProperty = CanNavigateBackPropertyKey.DependencyProperty;
		CanNavigateBackChangedEvent = EventManager.RegisterRoutedEvent((string)StringTable2.DecodeSegment123(), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<bool>), typeof(TabHostPanel));
		CanNavigateForwardPropertyKey = DependencyProperty.RegisterReadOnly((string)StringTable2.DecodeSegment124(), typeof(bool), typeof(TabHostPanel), new PropertyMetadata(false, OnCanNavigateForwardChanged));
		CanNavigateForwardProperty = CanNavigateForwardPropertyKey.DependencyProperty;
		CanNavigateForwardChangedEvent = EventManager.RegisterRoutedEvent((string)StringTable2.DecodeSegment125(), RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<bool>), typeof(TabHostPanel));
		TabHostClosedEvent = EventManager.RegisterRoutedEvent((string)StringTable2.DecodeSegment126(), RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(TabHostPanel));
		PreviewTabHostClosedEvent = EventManager.RegisterRoutedEvent((string)StringTable2.DecodeSegment127(), RoutingStrategy.Tunnel, typeof(VetoableRoutedEventHandler), typeof(TabHostPanel));
		// Makes WPF look up the default style keyed by this type, which supplies the named parts
		// that OnApplyTemplate looks for.
		DefaultStyleKeyProperty.OverrideMetadata(typeof(TabHostPanel), new FrameworkPropertyMetadata(typeof(TabHostPanel)));
		Assembly assembly = Assembly.GetAssembly(typeof(TabHostPanel));
		// An access or IO failure while reading the resource falls back to a stock cursor, so a
		// missing cursor does not block the control from loading.
		try
		{
			s_HandOpen = new Cursor(assembly.GetManifestResourceStream((string)StringTable2.DecodeSegment128()));
		}
		catch (UnauthorizedAccessException)
		{
			s_HandOpen = Cursors.Arrow;
		}
		catch (IOException)
		{
			s_HandOpen = Cursors.Arrow;
		}
		try
		{
			s_HandGrab = new Cursor(assembly.GetManifestResourceStream((string)StringTable2.DecodeSegment129()));
		}
		catch (UnauthorizedAccessException)
		{
			s_HandGrab = Cursors.ScrollWE;
		}
		catch (IOException)
		{
			s_HandGrab = Cursors.ScrollWE;
		}
	}

	/// <summary>
	/// Each part is optional: it is cast with as and hooked only if present. The scroll viewer's
	/// MouseDown and the buttons' press and release use handledEventsToo, because inner elements or
	/// the Button itself may already mark those events handled.
	/// </summary>
	public override void OnApplyTemplate()
	{
		base.OnApplyTemplate();
		if (!IsTemplateApplied)
		{
			m_ScrollViewer = GetTemplateChild((string)StringTable2.DecodeSegment104()) as ScrollViewer;
			if (m_ScrollViewer != null)
			{
				m_ScrollViewer.ScrollChanged += m_ScrollViewer_ScrollChanged;
				m_ScrollViewer.AddHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(m_ScrollViewer_MouseDown), true);
				m_ScrollViewer.MouseMove += m_ScrollViewer_MouseMove;
				m_ScrollViewer.MouseUp += m_ScrollViewer_MouseUp;
				m_ScrollViewer.Cursor = s_HandOpen;
			}
			m_ScrollLeft = GetTemplateChild((string)StringTable2.DecodeSegment105()) as Button;
			if (m_ScrollLeft != null)
			{
				m_ScrollLeft.Click += ScrollLeft_Click;
				m_ScrollLeft.AddHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(m_ScrollLeft_MouseDown), true);
				m_ScrollLeft.AddHandler(UIElement.MouseUpEvent, new MouseButtonEventHandler(m_ScrollLeft_MouseUp), true);
			}
			m_ScrollRight = GetTemplateChild((string)StringTable2.DecodeSegment106()) as Button;
			if (m_ScrollRight != null)
			{
				m_ScrollRight.Click += ScrollRight_Click;
				m_ScrollRight.AddHandler(UIElement.MouseDownEvent, new MouseButtonEventHandler(m_ScrollRight_MouseDown), true);
				m_ScrollRight.AddHandler(UIElement.MouseUpEvent, new MouseButtonEventHandler(m_ScrollRight_MouseUp), true);
			}
			m_TabsItemList = GetTemplateChild((string)StringTable2.DecodeSegment107()) as ComboBox;
			if (m_TabsItemList != null)
			{
				// Two-way binding to the combo box's property, whose name comes from the same
				// string table entry that SelectedItemProperty is registered under. Picking in the
				// list then changes selection, and selection changes show in the list.
				SetBinding(SelectedItemProperty, new Binding((string)StringTable2.DecodeSegment108())
				{
					Source = m_TabsItemList,
					Mode = BindingMode.TwoWay
				});
			}
			m_TabHostPanel = GetTemplateChild((string)StringTable2.DecodeSegment109()) as Panel;
			// Must come after m_TabsItemList and m_TabHostPanel are found, because
			// OnViewModelChanged hands the panel to the model and fills the list.
			ViewModel = new TabHostViewModel();
			Button button = GetTemplateChild((string)StringTable2.DecodeSegment110()) as Button;
			if (button != null)
			{
				button.Click += CloseButton_Click;
			}
			button = GetTemplateChild((string)StringTable2.DecodeSegment111()) as Button;
			if (button != null)
			{
				button.Click += BackButton_Click;
			}
			button = GetTemplateChild((string)StringTable2.DecodeSegment112()) as Button;
			if (button != null)
			{
				button.Click += ForwardButton_Click;
			}
		}
		// Set on every call so that later template applications skip the block above.
		IsTemplateApplied = true;
	}

	internal bool IsTemplateApplied
	{
		get
		{
			return ei;
		}
		private set
		{
			ei = value;
		}
	}

	public double HorizontalViewportOffset
	{
		get
		{
			return (double)GetValue(HorizontalViewportOffsetProperty);
		}
		set
		{
			SetValue(HorizontalViewportOffsetProperty, value);
		}
	}

	/// <summary>
	/// Pushes an externally set or animated offset into the scroll viewer, so it assumes the
	/// template supplied one.
	/// </summary>
	private static void OnHorizontalViewportOffsetChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		TabHostPanel tabHostPanel = d as TabHostPanel;
		if (tabHostPanel.m_BlockScrollEvents)
		{
			return;
		}
		// Raising the guard stops the resulting ScrollChanged from writing this property back
		// mid-animation.
		tabHostPanel.m_BlockScrollEvents = true;
		tabHostPanel.m_ScrollViewer.ScrollToHorizontalOffset((double)e.NewValue);
		tabHostPanel.m_BlockScrollEvents = false;
	}

	/// <summary>
	/// Unhooks before disposing, then nulls the field; DoMomentumScroll treats a null timer as
	/// "stop".
	/// </summary>
	private void EnsureMomentumScrollTimerDisposed()
	{
		if (m_MomentumScrollTimer != null)
		{
			m_MomentumScrollTimer.Elapsed -= m_MomentumScrollTimer_Elapsed;
			m_MomentumScrollTimer.Dispose();
			m_MomentumScrollTimer = null;
		}
	}

	/// <summary>
	/// One momentum tick. With a velocity of 5: the first tick lowers it to 3 and scrolls 3, the
	/// next to 1 and scrolls 1, and the next would reach -1, so the timer is disposed and nothing
	/// more scrolls. From 4 it steps to 2, then 0 and stops.
	/// </summary>
	private void DoMomentumScroll()
	{
		double newVelocity = 0.0;
		if (m_DragScrollVelocity > 0.0)
		{
			newVelocity = m_DragScrollVelocity - s_MomentumDeceleration;
		}
		else if (m_DragScrollVelocity < 0.0)
		{
			newVelocity = m_DragScrollVelocity + s_MomentumDeceleration;
		}
		// Also catches the sign flip, because the step can overshoot zero when the velocity is not
		// a multiple of the deceleration.
		if (0.0 == newVelocity || Math.Sign(newVelocity) != Math.Sign(m_DragScrollVelocity))
		{
			EnsureMomentumScrollTimerDisposed();
		}
		m_DragScrollVelocity = newVelocity;
		// The null check is what ends the tick after a disposal just above.
		if (m_MomentumScrollTimer != null)
		{
			double offset = m_ScrollViewer.HorizontalOffset - m_DragScrollVelocity;
			double extentWidth = m_ScrollViewer.ExtentWidth;
			double viewportWidth = m_ScrollViewer.ViewportWidth;
			// Past either end, the velocity is reversed and the offset clamped, so momentum
			// bounces off the edge instead of pinning there.
			if (offset > extentWidth - viewportWidth)
			{
				m_DragScrollVelocity = -m_DragScrollVelocity;
				offset = extentWidth - viewportWidth;
			}
			if (offset < 0.0)
			{
				m_DragScrollVelocity = -m_DragScrollVelocity;
				offset = 0.0;
			}
			m_ScrollViewer.ScrollToHorizontalOffset(offset);
		}
	}

	/// <summary>
	/// Elapsed may arrive away from the control's thread, so the tick is queued to the dispatcher
	/// at Render priority; on the UI thread it runs at once.
	/// </summary>
	private void m_MomentumScrollTimer_Elapsed(object sender, NonBoSElapsedEventArgs e)
	{
		if (Dispatcher == Dispatcher.CurrentDispatcher)
		{
			DoMomentumScroll();
			return;
		}
		Dispatcher.BeginInvoke(DispatcherPriority.Render, new ThreadStart(DoMomentumScroll));
	}

	/// <summary>
	/// Ends a drag, releases capture and decides whether to coast.
	/// </summary>
	private void m_ScrollViewer_MouseUp(object sender, MouseButtonEventArgs e)
	{
		if (e.Source == m_ScrollViewer && e.LeftButton == MouseButtonState.Released)
		{
			m_IsDragScrollInProgress = false;
			Mouse.Capture(m_ScrollViewer, CaptureMode.None);
			m_ScrollViewer.Cursor = s_HandOpen;
			long nowMillis = TimeUtils.TicksToMilliseconds(DateTime.Now.Ticks);
			// A pause before release weakens the throw. Velocity 12 with the last move 48 ms ago
			// becomes 12 / (48/16) = 4, so momentum starts; a long pause pushes it under 2, and no
			// momentum follows.
			if (nowMillis - m_LastVelocityMeasurementTimeMillis > s_MillisecondsPerFrame)
			{
				m_DragScrollVelocity /= (nowMillis - m_LastVelocityMeasurementTimeMillis) / (double)s_MillisecondsPerFrame;
			}
			if (Math.Abs(m_DragScrollVelocity) < s_MomentumDeceleration)
			{
				m_DragScrollVelocity = 0.0;
			}
			else
			{
				// Any earlier momentum timer is dropped first so that only one ever ticks.
				EnsureMomentumScrollTimerDisposed();
				m_MomentumScrollTimer = new NonBoSTimer
				{
					AutoReset = true,
					IntervalMillis = s_MillisecondsPerFrame
				};
				m_MomentumScrollTimer.Elapsed += m_MomentumScrollTimer_Elapsed;
				m_MomentumScrollTimer.Start();
			}
			e.Handled = true;
		}
	}

	/// <summary>
	/// Drag tracking. Pressed at x=100 with offset 50, moving to x=130 gives 50 - 30 = 20, so the
	/// content follows the pointer. The result is clamped to [0, extent - viewport].
	/// </summary>
	private void m_ScrollViewer_MouseMove(object sender, MouseEventArgs e)
	{
		if (e.Source == m_ScrollViewer && m_IsDragScrollInProgress)
		{
			double offset = m_DragHorizontalOffsetOrigin - (e.GetPosition(this).X - m_DragOrigin.X);
			double extentWidth = m_ScrollViewer.ExtentWidth;
			double viewportWidth = m_ScrollViewer.ViewportWidth;
			if (offset > extentWidth - viewportWidth)
			{
				offset = extentWidth - viewportWidth;
			}
			if (offset < 0.0)
			{
				offset = 0.0;
			}
			// Velocity is this step's offset change. It is scaled to per-frame when samples are
			// more than 16 ms apart: 30 px over 32 ms gives 15.
			m_DragScrollVelocity = m_ScrollViewer.HorizontalOffset - offset;
			long nowMillis = TimeUtils.TicksToMilliseconds(DateTime.Now.Ticks);
			if (nowMillis - m_LastVelocityMeasurementTimeMillis > s_MillisecondsPerFrame)
			{
				m_DragScrollVelocity /= (nowMillis - m_LastVelocityMeasurementTimeMillis) / (double)s_MillisecondsPerFrame;
			}
			m_LastVelocityMeasurementTimeMillis = nowMillis;
			m_ScrollViewer.ScrollToHorizontalOffset(offset);
			e.Handled = true;
		}
	}

	private void m_ScrollViewer_MouseDown(object sender, MouseButtonEventArgs e)
	{
		// Drag starts only on a left press aimed at the viewer itself, and only when the content
		// is wider than the viewport.
		if (e.Source == m_ScrollViewer && e.LeftButton == MouseButtonState.Pressed && m_ScrollViewer.ExtentWidth > m_ScrollViewer.ViewportWidth)
		{
			// A new press stops any coasting before the drag takes over.
			EnsureMomentumScrollTimerDisposed();
			m_IsDragScrollInProgress = true;
			m_LastVelocityMeasurementTimeMillis = TimeUtils.TicksToMilliseconds(DateTime.Now.Ticks);
			m_DragOrigin = e.GetPosition(this);
			m_DragHorizontalOffsetOrigin = m_ScrollViewer.HorizontalOffset;
			m_ScrollViewer.Cursor = s_HandGrab;
			// Capture keeps moves and the release coming to the viewer even when the pointer
			// leaves it.
			Mouse.Capture(m_ScrollViewer, CaptureMode.Element);
			e.Handled = true;
		}
	}

	/// <summary>
	/// Mirrors the viewer's offset into HorizontalViewportOffset, then refreshes the scroll buttons
	/// and the cursor. It expects both scroll button parts to be present.
	/// </summary>
	private void m_ScrollViewer_ScrollChanged(object sender, ScrollChangedEventArgs e)
	{
		if (!m_BlockScrollEvents)
		{
			m_BlockScrollEvents = true;
			HorizontalViewportOffset = m_ScrollViewer.HorizontalOffset;
			m_BlockScrollEvents = false;
		}
		double horizontalOffset = m_ScrollViewer.HorizontalOffset;
		double viewportWidth = m_ScrollViewer.ViewportWidth;
		double extentWidth = m_ScrollViewer.ExtentWidth;
		// Left is enabled when the offset is above 0. Right is enabled while the viewport's right
		// edge is short of the extent: offset 200, viewport 300 and extent 600 gives 500 < 600, so
		// it is enabled.
		m_ScrollLeft.IsEnabled = horizontalOffset > 0.0;
		m_ScrollRight.IsEnabled = horizontalOffset + viewportWidth < extentWidth;
		if (!m_IsDragScrollInProgress)
		{
			m_ScrollViewer.Cursor = extentWidth > viewportWidth ? s_HandOpen : Cursors.Arrow;
		}
	}

	/// <summary>
	/// Animates over 100 ms to the button's offset within its visual parent, which aligns the
	/// button's left edge with the viewport's left edge. A null button, meaning the model found no
	/// target, does nothing.
	/// </summary>
	private void ScrollLeftToButton(TabButton button)
	{
		if (button != null)
		{
			DoubleAnimation animation = new DoubleAnimation();
			animation.From = m_ScrollViewer.HorizontalOffset;
			animation.To = VisualTreeHelper.GetOffset(button).X;
			animation.Duration = new Duration(TimeSpan.FromMilliseconds(100.0));
			BeginAnimation(HorizontalViewportOffsetProperty, animation);
		}
	}

	/// <summary>
	/// The view model picks which button to reveal from the current offset; with no model nothing
	/// happens.
	/// </summary>
	private void DoScrollLeft()
	{
		TabHostViewModel viewModel = ViewModel;
		if (viewModel != null)
		{
			ScrollLeftToButton(viewModel.GetLeftScrollTabButton(m_ScrollViewer.HorizontalOffset));
		}
	}

	/// <summary>
	/// Safe to call from any thread: off the control's thread, the work is queued at Render
	/// priority.
	/// </summary>
	public void ScrollLeft()
	{
		if (Dispatcher == Dispatcher.CurrentDispatcher)
		{
			DoScrollLeft();
			return;
		}
		Dispatcher.BeginInvoke(DispatcherPriority.Render, new ThreadStart(DoScrollLeft));
	}

	/// <summary>
	/// Aligns the button's right edge with the viewport's right edge. A button at 400 with width
	/// 120 in a 300-wide viewport gives a target of 400 + 120 - 300 = 220.
	/// </summary>
	private void ScrollRightToButton(TabButton button)
	{
		if (button != null)
		{
			DoubleAnimation animation = new DoubleAnimation();
			animation.From = m_ScrollViewer.HorizontalOffset;
			animation.To = VisualTreeHelper.GetOffset(button).X + button.ActualWidth - m_ScrollViewer.ViewportWidth;
			animation.Duration = new Duration(TimeSpan.FromMilliseconds(100.0));
			BeginAnimation(HorizontalViewportOffsetProperty, animation);
		}
	}

	private void DoScrollRight()
	{
		TabHostViewModel viewModel = ViewModel;
		if (viewModel != null)
		{
			ScrollRightToButton(viewModel.GetRightScrollTabButton(m_ScrollViewer.HorizontalOffset, m_ScrollViewer.ViewportWidth));
		}
	}

	public void ScrollRight()
	{
		if (Dispatcher == Dispatcher.CurrentDispatcher)
		{
			DoScrollRight();
			return;
		}
		Dispatcher.BeginInvoke(DispatcherPriority.Render, new ThreadStart(DoScrollRight));
	}

	/// <summary>
	/// Also stops momentum, so every button-driven or selection-driven scroll cancels any coasting.
	/// </summary>
	private void EnsureRepeatScrollTimerDisposed()
	{
		EnsureMomentumScrollTimerDisposed();
		if (m_RepeatScrollTimer != null)
		{
			m_RepeatScrollTimer.Elapsed -= m_RepeatScrollTimer_Elapsed;
			m_RepeatScrollTimer.Dispose();
			m_RepeatScrollTimer = null;
		}
	}

	private void Scroll()
	{
		if (m_ScrollToTheLeft)
		{
			ScrollLeft();
		}
		else
		{
			ScrollRight();
		}
	}

	/// <summary>
	/// Scrolls only as far as needed. With offset 100 and viewport 300, a button whose Right is 450
	/// aligns right; one whose Left is 80 aligns left; a fully visible one stays put. Right
	/// overflow is checked first.
	/// </summary>
	private void ScrollButtonIntoView(TabButton button)
	{
		EnsureRepeatScrollTimerDisposed();
		if (button != null)
		{
			Rect boundsInParentCoordinateSpace = ControlBoundsHelper.GetBoundsInParentCoordinateSpace(button);
			double horizontalOffset = m_ScrollViewer.HorizontalOffset;
			if (boundsInParentCoordinateSpace.Right > horizontalOffset + m_ScrollViewer.ViewportWidth)
			{
				ScrollRightToButton(button);
			}
			else if (boundsInParentCoordinateSpace.Left < horizontalOffset)
			{
				ScrollLeftToButton(button);
			}
		}
	}

	/// <summary>
	/// Runs after each selection change, using the button the model reports for its selected item.
	/// </summary>
	private void ScrollSelectedItemIntoView()
	{
		TabHostViewModel viewModel = ViewModel;
		if (viewModel != null)
		{
			ScrollButtonIntoView(viewModel.SelectedButton);
		}
	}

	private void m_RepeatScrollTimer_Elapsed(object sender, NonBoSElapsedEventArgs e)
	{
		Scroll();
	}

	/// <summary>
	/// Scrolls one step immediately, then repeats every 200 ms until a release disposes the timer.
	/// </summary>
	private void InitiateScroll(bool toTheLeft)
	{
		EnsureRepeatScrollTimerDisposed();
		m_ScrollToTheLeft = toTheLeft;
		Scroll();
		m_RepeatScrollTimer = new NonBoSTimer
		{
			AutoReset = true,
			IntervalMillis = 200
		};
		m_RepeatScrollTimer.Elapsed += m_RepeatScrollTimer_Elapsed;
		m_RepeatScrollTimer.Start();
	}

	/// <summary>
	/// Fires once the left button is up, which stops repeating.
	/// </summary>
	private void m_ScrollRight_MouseUp(object sender, MouseButtonEventArgs e)
	{
		if (e.LeftButton == MouseButtonState.Released)
		{
			EnsureRepeatScrollTimerDisposed();
		}
	}

	private void m_ScrollRight_MouseDown(object sender, MouseButtonEventArgs e)
	{
		if (e.LeftButton == MouseButtonState.Pressed)
		{
			InitiateScroll(false);
		}
	}

	private void m_ScrollLeft_MouseUp(object sender, MouseButtonEventArgs e)
	{
		if (e.LeftButton == MouseButtonState.Released)
		{
			EnsureRepeatScrollTimerDisposed();
		}
	}

	private void m_ScrollLeft_MouseDown(object sender, MouseButtonEventArgs e)
	{
		if (e.LeftButton == MouseButtonState.Pressed)
		{
			InitiateScroll(true);
		}
	}

	/// <summary>
	/// Skips scrolling while a repeat timer is live, so clicks add no step to an ongoing
	/// press-and-hold repeat.
	/// </summary>
	private void ScrollLeft_Click(object sender, RoutedEventArgs e)
	{
		e.Handled = true;
		if (m_RepeatScrollTimer == null)
		{
			ScrollLeft();
		}
	}

	private void ScrollRight_Click(object sender, RoutedEventArgs e)
	{
		e.Handled = true;
		if (m_RepeatScrollTimer == null)
		{
			ScrollRight();
		}
	}

	/// <summary>
	/// Kept equal to the view model's Count by HandleTabCountChange.
	/// </summary>
	public int TabCount
	{
		get
		{
			return (int)GetValue(TabCountProperty);
		}
		set
		{
			SetValue(TabCountProperty, value);
		}
	}

	public event RoutedPropertyChangedEventHandler<int> TabCountChanged
	{
		add
		{
			AddHandler(TabCountChangedEvent, value);
		}
		remove
		{
			RemoveHandler(TabCountChangedEvent, value);
		}
	}

	private static void OnTabCountChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		TabHostPanel tabHostPanel = d as TabHostPanel;
		RoutedPropertyChangedEventArgs<int> routedPropertyChangedEventArgs = new RoutedPropertyChangedEventArgs<int>((int)e.OldValue, (int)e.NewValue);
		routedPropertyChangedEventArgs.RoutedEvent = TabCountChangedEvent;
		tabHostPanel.RaiseEvent(routedPropertyChangedEventArgs);
	}

	public TabHostViewModel ViewModel
	{
		get
		{
			return (TabHostViewModel)GetValue(ViewModelProperty);
		}
		set
		{
			SetValue(ViewModelProperty, value);
		}
	}

	public event RoutedPropertyChangedEventHandler<TabHostViewModel> ViewModelChanged
	{
		add
		{
			AddHandler(ViewModelChangedEvent, value);
		}
		remove
		{
			RemoveHandler(ViewModelChangedEvent, value);
		}
	}

	/// <summary>
	/// Detaches the old model, clears the list and the selection, then attaches the new model. At
	/// this point ViewModel already returns the new model, so setting SelectedItem to null also
	/// writes null into it. Its selection is therefore saved first and restored at the end.
	/// </summary>
	private static void OnViewModelChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		TabHostPanel tabHostPanel = d as TabHostPanel;
		TabHostViewModel oldViewModel = (TabHostViewModel)e.OldValue;
		TabHostViewModel newViewModel = (TabHostViewModel)e.NewValue;
		ITabModel newSelectedItem = newViewModel != null ? newViewModel.SelectedItem : null;
		if (oldViewModel != null && tabHostPanel != null)
		{
			oldViewModel.SelectedItemChanged -= tabHostPanel.ViewModel_SelectedItemChanged;
			oldViewModel.TabAdded -= tabHostPanel.ViewModel_TabAdded;
			oldViewModel.TabRemoved -= tabHostPanel.ViewModel_TabRemoved;
			oldViewModel.ViewModelContentChanged -= tabHostPanel.ViewModel_ViewModelContentChanged;
			oldViewModel.CanGoBackChanged -= tabHostPanel.ViewModel_CanGoBackChanged;
			oldViewModel.CanGoForwardChanged -= tabHostPanel.ViewModel_CanGoForwardChanged;
			oldViewModel.LayoutPanel = null;
		}
		if (tabHostPanel.m_TabsItemList != null)
		{
			// An empty list, not null, so the combo box drops the old model's tabs before the new
			// ones arrive.
			tabHostPanel.m_TabsItemList.ItemsSource = new List<ITabModel>();
		}
		tabHostPanel.SelectedItem = null;
		if (newViewModel != null && tabHostPanel != null)
		{
			newViewModel.LayoutPanel = tabHostPanel.m_TabHostPanel;
			newViewModel.SelectedItemChanged += tabHostPanel.ViewModel_SelectedItemChanged;
			newViewModel.TabAdded += tabHostPanel.ViewModel_TabAdded;
			newViewModel.TabRemoved += tabHostPanel.ViewModel_TabRemoved;
			newViewModel.ViewModelContentChanged += tabHostPanel.ViewModel_ViewModelContentChanged;
			newViewModel.CanGoBackChanged += tabHostPanel.ViewModel_CanGoBackChanged;
			newViewModel.CanGoForwardChanged += tabHostPanel.ViewModel_CanGoForwardChanged;
			if (tabHostPanel.m_TabsItemList != null)
			{
				tabHostPanel.m_TabsItemList.ItemsSource = newViewModel.ObservableTabs;
				ICollectionView defaultView = CollectionViewSource.GetDefaultView(tabHostPanel.m_TabsItemList.ItemsSource);
				// Sorts the list ascending by a property whose name comes from StringTable2; only
				// the list's view is sorted.
				defaultView.SortDescriptions.Add(new SortDescription((string)StringTable2.DecodeSegment103(), ListSortDirection.Ascending));
			}
			tabHostPanel.SelectedItem = newSelectedItem;
		}
		RoutedPropertyChangedEventArgs<TabHostViewModel> routedPropertyChangedEventArgs = new RoutedPropertyChangedEventArgs<TabHostViewModel>(oldViewModel, newViewModel);
		routedPropertyChangedEventArgs.RoutedEvent = ViewModelChangedEvent;
		tabHostPanel.RaiseEvent(routedPropertyChangedEventArgs);
	}

	/// <summary>
	/// Shared by add, remove and content-change notifications; with no model the count is left
	/// unchanged.
	/// </summary>
	private void HandleTabCountChange()
	{
		TabHostViewModel viewModel = ViewModel;
		if (viewModel != null)
		{
			TabCount = viewModel.Count;
		}
	}

	private void ViewModel_ViewModelContentChanged(object sender, EventArgs e)
	{
		HandleTabCountChange();
	}

	private void ViewModel_TabRemoved(object sender, TabHostViewModelEventArgs e)
	{
		HandleTabCountChange();
	}

	private void ViewModel_TabAdded(object sender, TabHostViewModelEventArgs e)
	{
		HandleTabCountChange();
	}

	/// <summary>
	/// The model's own selection flows in here; OnSelectedItemChanged then writes it back to the
	/// model.
	/// </summary>
	private void ViewModel_SelectedItemChanged(object sender, TabHostViewModelEventArgs e)
	{
		SelectedItem = e.TabModel;
	}

	public ITabModel SelectedItem
	{
		get
		{
			return (ITabModel)GetValue(SelectedItemProperty);
		}
		set
		{
			SetValue(SelectedItemProperty, value);
		}
	}

	public event RoutedPropertyChangedEventHandler<ITabModel> SelectedItemChanged
	{
		add
		{
			AddHandler(SelectedItemChangedEvent, value);
		}
		remove
		{
			RemoveHandler(SelectedItemChangedEvent, value);
		}
	}

	/// <summary>
	/// Sends the new selection to the model first, then raises the event, then reveals the selected
	/// button. The reveal has to follow the model update, because the button is read from the
	/// model.
	/// </summary>
	private static void OnSelectedItemChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		TabHostPanel tabHostPanel = d as TabHostPanel;
		ITabModel tabModel = e.NewValue as ITabModel;
		TabHostViewModel viewModel = tabHostPanel.ViewModel;
		if (viewModel != null)
		{
			viewModel.SelectedItem = tabModel;
		}
		RoutedPropertyChangedEventArgs<ITabModel> routedPropertyChangedEventArgs = new RoutedPropertyChangedEventArgs<ITabModel>((ITabModel)e.OldValue, tabModel);
		routedPropertyChangedEventArgs.RoutedEvent = SelectedItemChangedEvent;
		tabHostPanel.RaiseEvent(routedPropertyChangedEventArgs);
		tabHostPanel.ScrollSelectedItemIntoView();
	}

	public string EmptyMessageText
	{
		get
		{
			return (string)GetValue(EmptyMessageTextProperty);
		}
		set
		{
			SetValue(EmptyMessageTextProperty, value);
		}
	}

	public event RoutedPropertyChangedEventHandler<string> EmptyMessageTextChanged
	{
		add
		{
			AddHandler(EmptyMessageTextChangedEvent, value);
		}
		remove
		{
			RemoveHandler(EmptyMessageTextChangedEvent, value);
		}
	}

	private static void OnEmptyMessageTextChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		TabHostPanel tabHostPanel = d as TabHostPanel;
		RoutedPropertyChangedEventArgs<string> routedPropertyChangedEventArgs = new RoutedPropertyChangedEventArgs<string>((string)e.OldValue, (string)e.NewValue);
		routedPropertyChangedEventArgs.RoutedEvent = EmptyMessageTextChangedEvent;
		tabHostPanel.RaiseEvent(routedPropertyChangedEventArgs);
	}

	public bool CanNavigateBack
	{
		get
		{
			return (bool)GetValue(CanNavigateBackProperty);
		}
		private set
		{
			SetValue(CanNavigateBackPropertyKey, value);
		}
	}

	public event RoutedPropertyChangedEventHandler<bool> CanNavigateBackChanged
	{
		add
		{
			AddHandler(CanNavigateBackChangedEvent, value);
		}
		remove
		{
			RemoveHandler(CanNavigateBackChangedEvent, value);
		}
	}

	private static void OnCanNavigateBackChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		TabHostPanel tabHostPanel = d as TabHostPanel;
		RoutedPropertyChangedEventArgs<bool> routedPropertyChangedEventArgs = new RoutedPropertyChangedEventArgs<bool>((bool)e.OldValue, (bool)e.NewValue);
		routedPropertyChangedEventArgs.RoutedEvent = CanNavigateBackChangedEvent;
		tabHostPanel.RaiseEvent(routedPropertyChangedEventArgs);
	}

	/// <summary>
	/// Copies the model's flag through the private setter, which raises CanNavigateBackChanged when
	/// the value differs.
	/// </summary>
	private void ViewModel_CanGoBackChanged(object sender, EventArgs e)
	{
		TabHostViewModel viewModel = ViewModel;
		if (viewModel != null)
		{
			CanNavigateBack = viewModel.CanGoBack;
		}
	}

	private void BackButton_Click(object sender, RoutedEventArgs e)
	{
		TabHostViewModel viewModel = ViewModel;
		if (viewModel != null)
		{
			viewModel.Back();
		}
	}

	public bool CanNavigateForward
	{
		get
		{
			return (bool)GetValue(CanNavigateForwardProperty);
		}
		private set
		{
			SetValue(CanNavigateForwardPropertyKey, value);
		}
	}

	public event RoutedPropertyChangedEventHandler<bool> CanNavigateForwardChanged
	{
		add
		{
			AddHandler(CanNavigateForwardChangedEvent, value);
		}
		remove
		{
			RemoveHandler(CanNavigateForwardChangedEvent, value);
		}
	}

	private static void OnCanNavigateForwardChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
	{
		TabHostPanel tabHostPanel = d as TabHostPanel;
		RoutedPropertyChangedEventArgs<bool> routedPropertyChangedEventArgs = new RoutedPropertyChangedEventArgs<bool>((bool)e.OldValue, (bool)e.NewValue);
		routedPropertyChangedEventArgs.RoutedEvent = CanNavigateForwardChangedEvent;
		tabHostPanel.RaiseEvent(routedPropertyChangedEventArgs);
	}

	/// <summary>
	/// Mirrors the model's forward flag in the same way.
	/// </summary>
	private void ViewModel_CanGoForwardChanged(object sender, EventArgs e)
	{
		TabHostViewModel viewModel = ViewModel;
		if (viewModel != null)
		{
			CanNavigateForward = viewModel.CanGoForward;
		}
	}

	private void ForwardButton_Click(object sender, RoutedEventArgs e)
	{
		TabHostViewModel viewModel = ViewModel;
		if (viewModel != null)
		{
			viewModel.Forward();
		}
	}

	public event RoutedEventHandler TabHostClosed
	{
		add
		{
			AddHandler(TabHostClosedEvent, value);
		}
		remove
		{
			RemoveHandler(TabHostClosedEvent, value);
		}
	}

	/// <summary>
	/// Raised only by OnPreviewTabHostClosed once the preview has not been vetoed.
	/// </summary>
	protected virtual void OnTabHostClosed()
	{
		RaiseEvent(new RoutedEventArgs(TabHostClosedEvent, this));
	}

	public event VetoableRoutedEventHandler PreviewTabHostClosed
	{
		add
		{
			AddHandler(PreviewTabHostClosedEvent, value);
		}
		remove
		{
			RemoveHandler(PreviewTabHostClosedEvent, value);
		}
	}

	/// <summary>
	/// The preview tunnels first; the closed event bubbles only if no handler vetoed.
	/// </summary>
	protected virtual void OnPreviewTabHostClosed()
	{
		VetoableRoutedEventArgs args = new VetoableRoutedEventArgs(PreviewTabHostClosedEvent, this);
		RaiseEvent(args);
		if (!args.IsVetoed)
		{
			OnTabHostClosed();
		}
	}

	private void CloseButton_Click(object sender, RoutedEventArgs e)
	{
		OnPreviewTabHostClosed();
	}

	/// <summary>
	/// Reports usage on every call, then closes the current tab if any exist; with no tabs it tries
	/// to close the whole host through the vetoable path. Without a view model nothing else
	/// happens.
	/// </summary>
	[FeatureUsage]
	public void ExecuteCloseDocumentCommand()
	{
		ReflectorUsageReporter.FeatureUsed(315u);
		TabHostViewModel viewModel = ViewModel;
		if (viewModel != null)
		{
			if (viewModel.Count > 0)
			{
				viewModel.CloseCurrentTab();
			}
			else
			{
				OnPreviewTabHostClosed();
			}
		}
	}
}
