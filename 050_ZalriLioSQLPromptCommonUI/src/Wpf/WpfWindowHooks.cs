/*
 * Process-wide singleton that installs a local mouse hook and a message hook. It forwards each
 * WM_MOUSEWHEEL message as a routed MouseWheel event to every registered element the mouse is
 * over. Unhook disposes both hooks and clears the instance.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Input;
using ZalriLio.SQLPrompt.CommonUI.Hooks;
using Point = System.Windows.Point;

namespace ZalriLio.SQLPrompt.CommonUI.Wpf
{
	public sealed class WpfWindowHooks
	{
		private readonly LocalMouseHook _mouseHook;
		private readonly LocalGetMessageHook _messageHook;
		private static WpfWindowHooks _instance;
		/// <summary>
		/// Created on first access; after Unhook, the next access installs fresh hooks.
		/// </summary>
		public static WpfWindowHooks Instance => _instance ?? (_instance = new WpfWindowHooks());

		private readonly IList<IInputElement> _mouseWheelControls = new List<IInputElement>();

		private WpfWindowHooks()
		{
			_mouseHook = new LocalMouseHook();
			_mouseHook.Start();
			_messageHook = new LocalGetMessageHook();
			_messageHook.GotMessage += MessageHookGotMessage;
			_messageHook.Start();
		}

		/// <summary>
		/// Unloaded removes the element and Loaded adds it back only if absent, so registration
		/// survives an unload and reload cycle.
		/// </summary>
		public void RegisterMouseWheelControl(UIElement element)
		{
			_mouseWheelControls.Add(element);
			var frameworkElement = element as FrameworkElement;
			if (frameworkElement != null)
			{
				frameworkElement.Unloaded += ElementDestroyed;
				frameworkElement.Loaded += ElementLoaded;
			}
		}

		private void ElementLoaded(object sender, RoutedEventArgs e)
		{
			var element = sender as IInputElement;
			if (element != null && !_mouseWheelControls.Contains(element))
			{
				_mouseWheelControls.Add(element);
			}
		}

		public static void Unhook()
		{
			if (_instance != null)
			{
				_instance.Dispose();
				_instance = null;
			}
		}

		private void ElementDestroyed(object sender, EventArgs e)
		{
			try
			{
				var element = sender as IInputElement;
				if (element != null)
				{
					_mouseWheelControls.Remove(element);
				}
			}
			catch
			{
				// This can throw an AccessViolationException in a strange crash that we cannot reproduce
				// but don't care about anyway
			}
		}

		private void MessageHookGotMessage(object sender, GetMessageEventsArgs e)
		{
			if (e.Message.message == Constants.WM_MOUSEWHEEL)
			{
				// Every registered element under the pointer gets its own event, so overlapping
				// registered elements each receive it.
				foreach (var element in _mouseWheelControls)
				{
					if (element.IsMouseOver)
					{
						// The delta comes from the message, the timestamp from
						// Environment.TickCount, and the sender is set as the Source.
						var wheelDelta = GetWheelDeltaParam(e.Message.wParam);
						var eventArg = new MouseWheelEventArgs(Mouse.PrimaryDevice, Environment.TickCount, wheelDelta)
						{
							RoutedEvent = UIElement.MouseWheelEvent,
							Source = sender
						};
						element.RaiseEvent(eventArg);
					}
				}
			}
		}

		/// <summary>
		/// Takes the high word of wParam as a signed 16-bit value; for example, 0x00780000 gives
		/// 120.
		/// </summary>
		private short GetWheelDeltaParam(IntPtr wparam)
		{
			return (short)((int)wparam >> 16);
		}

		private void Dispose()
		{
			try
			{
				_messageHook.Dispose();
				_mouseHook.Dispose();
			}
			catch
			{
				// We don't care about any exception here since we won't be able to do anything if they occur
				// and this avoids spamming the crashes with uninteresting information.
			}
		}
	}
}
