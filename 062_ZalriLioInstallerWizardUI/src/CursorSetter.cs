/*
 * Switches Cursor.Current for the lifetime of the object and restores the cursor that was current
 * at construction when it is disposed. Meant for a using block.
 */
using System;

using System.Threading;
using System.Windows.Forms;

namespace ZalriLio.InstallerWizard.UI {
	internal class CursorSetter : IDisposable {
		private readonly object m_Lock = new object();

		private readonly Cursor m_PreviousCursor;

		private readonly TimeSpan m_Wait;

		private bool m_Disposed;

		private readonly Cursor m_NewCursor;

		public Cursor NewCursor => m_NewCursor;

		private void WaitAndSetCursor() {
			// A non-zero wait blocks the constructing thread before the cursor changes.
			if (m_Wait != TimeSpan.Zero) {
				Thread.Sleep(m_Wait);
			}
			// Shares a lock with Dispose, so once disposal has run the new cursor is not applied
			// afterwards.
			lock (m_Lock) {
				if (!m_Disposed) {
					Cursor.Current = m_NewCursor;
				}
			}
		}

		public Cursor PreviousCursor => m_PreviousCursor;

		public CursorSetter(Cursor newCursor)
			: this(newCursor, TimeSpan.Zero) {
		}

		public CursorSetter(Cursor newCursor, TimeSpan wait) {
			if (newCursor == null) {
				throw new ArgumentNullException("newCursor");
			}
			if (wait < TimeSpan.Zero) {
				throw new ArgumentOutOfRangeException("wait");
			}
			m_PreviousCursor = Cursor.Current;
			m_NewCursor = newCursor;
			m_Wait = wait;
			WaitAndSetCursor();
		}

		public void Dispose() {
			lock (m_Lock) {
				m_Disposed = true;
				Cursor.Current = m_PreviousCursor;
			}
		}
	}
}
