/*
 * A user control that tracks whether focus is anywhere inside it and lets handlers be marshalled
 * onto its UI thread. Nested UserControlEx children report focus through their own
 * GainFocus/LoseFocus events, so focus changes pass upward through every level of nesting. Plain
 * children are watched through GotFocus/LostFocus.
 */
using System;
using System.Windows.Forms;

namespace ZalriLio.InstallerWizard.UI {
	internal class UserControlEx : UserControl {
		protected class ReinvokeClass {
			private UserControlEx m_UserControlEx;

			private Delegate m_Delegate;

			public void InvokeMethod(object sender, EventArgs e) {
				// A false result means the call is already on the UI thread, so the wrapped
				// delegate runs directly.
				if (!m_UserControlEx.Reinvoke(m_Delegate, sender, e)) {
					m_Delegate.DynamicInvoke(new object[2]
					{
						sender,
						(object)e
					});
				}
			}

			public ReinvokeClass(UserControlEx userControlEx, Delegate method) {
				m_UserControlEx = userControlEx;
				m_Delegate = method;
			}
		}

		private readonly object m_Lock = new object();

		private bool m_IsCreated;

		private bool m_HaveFocus;

		public bool HaveFocus => m_HaveFocus;

		public event EventHandler GainFocus;

		protected virtual void OnGainFocus() {
			if (this.GainFocus != null) {
				this.GainFocus(this, EventArgs.Empty);
			}
		}

		public event EventHandler LoseFocus;

		protected virtual void OnLoseFocus() {
			if (this.LoseFocus != null) {
				this.LoseFocus(this, EventArgs.Empty);
			}
		}

		protected override void OnControlAdded(ControlEventArgs e) {
			base.OnControlAdded(e);
			UserControlEx val = e.Control as UserControlEx;
			if (val != null) {
				val.GainFocus += new EventHandler(ControlEx_GainFocus);
				val.LoseFocus += new EventHandler(ControlEx_LoseFocus);
			} else {
				e.Control.GotFocus += new EventHandler(Control_GotFocus);
				e.Control.LostFocus += new EventHandler(Control_LostFocus);
			}
		}

		protected override void OnControlRemoved(ControlEventArgs e) {
			UserControlEx val = e.Control as UserControlEx;
			if (val != null) {
				// Removing a new delegate with the same target and method detaches the one added
				// in OnControlAdded.
				val.GainFocus -= new EventHandler(ControlEx_GainFocus);
				val.LoseFocus -= new EventHandler(ControlEx_LoseFocus);
			} else {
				e.Control.GotFocus -= new EventHandler(Control_GotFocus);
				e.Control.LostFocus -= new EventHandler(Control_LostFocus);
			}
			base.OnControlRemoved(e);
		}

		private void ControlEx_LoseFocus(object sender, EventArgs e) {
			m_HaveFocus = false;
			OnLoseFocus();
		}

		private void ControlEx_GainFocus(object sender, EventArgs e) {
			m_HaveFocus = true;
			OnGainFocus();
		}

		private void Control_LostFocus(object sender, EventArgs e) {
			m_HaveFocus = false;
			OnLoseFocus();
		}

		private void Control_GotFocus(object sender, EventArgs e) {
			m_HaveFocus = true;
			OnGainFocus();
		}

		/// <summary>
		/// Returns true when the caller must not run the method now. That happens either when no
		/// handle exists, in which case the call is dropped, or when it was queued with BeginInvoke
		/// to the UI thread. The queued call runs the given delegate itself, not this check again.
		/// </summary>
		protected bool Reinvoke(Delegate method, params object[] args) {
			lock (m_Lock) {
				if (!m_IsCreated) {
					return true;
				}
				bool invokeRequired = base.InvokeRequired;
				if (invokeRequired) {
					this.BeginInvoke(method, args);
				}
				return invokeRequired;
			}
		}

		protected EventHandler EventReinvoker(Delegate method) {
			// Wraps a delegate so it can be subscribed to events raised on any thread.
			return new EventHandler(new ReinvokeClass(this, method).InvokeMethod);
		}

		protected override void OnHandleCreated(EventArgs e) {
			base.OnHandleCreated(e);
			lock (m_Lock) {
				// Set after the base creates the handle and cleared before it is destroyed, under
				// the same lock as Reinvoke, so BeginInvoke is only called while a handle exists.
				m_IsCreated = true;
			}
		}

		protected override void OnHandleDestroyed(EventArgs e) {
			lock (m_Lock) {
				m_IsCreated = false;
			}
			base.OnHandleDestroyed(e);
		}
	}
}
