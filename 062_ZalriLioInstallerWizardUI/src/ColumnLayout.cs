/*
 * Holds the integer column positions of a wizard list together with whether the prerequisites
 * column is shown. Setting a property raises Changed so listeners can re-lay out.
 */
using System;
using System.Runtime.InteropServices;

namespace ZalriLio.InstallerWizard.UI {
	[Serializable]
	[ComVisible(true)]
	public class ColumnLayout {
		private int m_Install;

		private int m_DontInstall;

		private int m_Message;

		private int m_Prerequisites;

		private bool m_PrerequisitesVisible;

		public int Install {
			get {
				return m_Install;
			}
			set {
				// Install and DontInstall raise Changed on every set, even when the value is
				// unchanged. Setting Install does not move DontInstall.
				m_Install = value;
				OnChanged();
			}
		}

		public int DontInstall {
			get {
				return m_DontInstall;
			}
			set {
				m_DontInstall = value;
				OnChanged();
			}
		}

		public int Message {
			get {
				return m_Message;
			}
			set {
				if (m_Message != value) {
					m_Message = value;
					OnChanged();
				}
			}
		}

		public int Prerequisites {
			get {
				return m_Prerequisites;
			}
			set {
				if (m_Prerequisites != value) {
					m_Prerequisites = value;
					OnChanged();
				}
			}
		}

		public bool PrerequisitesVisible {
			get {
				return m_PrerequisitesVisible;
			}
			set {
				if (m_PrerequisitesVisible != value) {
					m_PrerequisitesVisible = value;
					OnChanged();
				}
			}
		}

		public event EventHandler Changed;

		protected void OnChanged() {
			if (this.Changed != null) {
				this.Changed(this, EventArgs.Empty);
			}
		}

		public ColumnLayout()
			: this(300, 350, 500) {
		}

		public ColumnLayout(int install, int message, int prerequisites) {
			m_Install = install;
			// DontInstall always starts 25 past Install, so the default layout gives 300, 325, 350
			// and 500. The constructor raises no Changed.
			m_DontInstall = install + 25;
			m_Message = message;
			m_Prerequisites = prerequisites;
			m_PrerequisitesVisible = true;
		}
	}
}
