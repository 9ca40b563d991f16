/*
 * Immutable event data that carries a virtual canvas size and a full setup for a horizontal and a
 * vertical scroll bar. The constructor takes all twelve values in one call and stores each in a
 * private field. Each field is exposed only through a read-only property, so a handler can read
 * the setup but cannot change it.
 */
using System;

namespace ZalriLio.Shared.Controls.TextBoxControls
{
	/// <summary>
	/// Information about a request to change the SQL Source Control dataview 'canvas'
	/// size and/or associated scrollbars
	/// </summary>
	public class SetupScrollBarsEventArgs : EventArgs
	{
		/// <summary>
		/// Stored exactly as passed: zero or negative sizes are not rejected or adjusted.
		/// </summary>
		private int m_VirtualCanvasWidth;
		public int VirtualCanvasWidth { get { return m_VirtualCanvasWidth; } }

		private int m_VirtualCanvasHeight;
		public int VirtualCanvasHeight { get { return m_VirtualCanvasHeight; } }

		private bool m_HScrollBarEnabled;
		public bool HScrollBarEnabled { get { return m_HScrollBarEnabled; } }

		/// <summary>
		/// Like the vertical group, this one does not check its values, so a minimum above the
		/// maximum reaches handlers unchanged.
		/// </summary>
		private int m_HScrollBarMinimum;
		public int HScrollBarMinimum { get { return m_HScrollBarMinimum; } }

		private int m_HScrollBarMaximum;
		public int HScrollBarMaximum { get { return m_HScrollBarMaximum; } }

		private int m_HScrollBarSmallChange;
		public int HScrollBarSmallChange { get { return m_HScrollBarSmallChange; } }

		private int m_HScrollBarLargeChange;
		public int HScrollBarLargeChange { get { return m_HScrollBarLargeChange; } }

		private bool m_VScrollBarEnabled;
		public bool VScrollBarEnabled { get { return m_VScrollBarEnabled; } }

		private int m_VScrollBarMinimum;
		public int VScrollBarMinimum { get { return m_VScrollBarMinimum; } }

		private int m_VScrollBarMaximum;
		public int VScrollBarMaximum { get { return m_VScrollBarMaximum; } }

		private int m_VScrollBarSmallChange;
		public int VScrollBarSmallChange { get { return m_VScrollBarSmallChange; } }

		private int m_VScrollBarLargeChange;
		public int VScrollBarLargeChange { get { return m_VScrollBarLargeChange; } }

		/// <summary>
		/// Arguments come in three groups: canvas width and height, then enabled, minimum, maximum,
		/// small change and large change for the horizontal bar, then the same five for the
		/// vertical bar. Most are plain ints, so swapping two of them still compiles.
		/// </summary>
		public SetupScrollBarsEventArgs(int virtualCanvasWidth, int virtualCanvasHeight,
			bool hScrollBarEnabled, int hScrollBarMinimum, int hScrollBarMaximum, int hScrollBarSmallChange, int hScrollBarLargeChange,
			bool vScrollBarEnabled, int vScrollBarMinimum, int vScrollBarMaximum, int vScrollBarSmallChange, int vScrollBarLargeChange)
		{
			m_VirtualCanvasWidth = virtualCanvasWidth;
			m_VirtualCanvasHeight = virtualCanvasHeight;

			m_HScrollBarEnabled = hScrollBarEnabled;
			m_HScrollBarMinimum = hScrollBarMinimum;
			m_HScrollBarMaximum = hScrollBarMaximum;
			m_HScrollBarSmallChange = hScrollBarSmallChange;
			m_HScrollBarLargeChange = hScrollBarLargeChange;

			m_VScrollBarEnabled = vScrollBarEnabled;
			m_VScrollBarMinimum = vScrollBarMinimum;
			m_VScrollBarMaximum = vScrollBarMaximum;
			m_VScrollBarSmallChange = vScrollBarSmallChange;
			m_VScrollBarLargeChange = vScrollBarLargeChange;
		}
	}
}
