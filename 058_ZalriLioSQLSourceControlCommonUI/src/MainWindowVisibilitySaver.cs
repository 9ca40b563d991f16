using System;

namespace ZalriLio.SQLSourceControl.CommonUI {

	/// <summary>
	/// Saves the visibility state (true or false) of some resource. There must be a simple binary state,
	/// such as on and off.
	///
	/// Used, for example, to remember if the user has 'X'-ed out of the main window. This is notified to
	/// SocManager, and when the Source Control explorer is opened next, it should know whether to show
	/// the main window and whether the user has seen it before, or whether it should appear in the
	/// 'you've not seen this feature before' tray message instead. (In 'pure' Visual Studio, but not SSMS,
	/// the latter means it shouldn't pop up an Output window either.)
	/// </summary>
	public class MainWindowVisibilitySaver {
		/// <summary>
		/// Must not be null. The constructor rejects null, so every save can rely on this field.
		/// </summary>
		readonly UIOptions m_UiOptions;

		public MainWindowVisibilitySaver(UIOptions uiOptions) {
			if (uiOptions == null) {
				throw new ArgumentNullException("uiOptions");
			}
			m_UiOptions = uiOptions;
		}

		public void SaveWindowClosed() {
			SaveWindowVisibility(false);
		}

		public void SaveWindowOpened() {
			SaveWindowVisibility(true);
		}

		/// <summary>
		/// Persists straight away, so the choice survives even if the host shuts down without
		/// saving the options again.
		/// </summary>
		void SaveWindowVisibility(bool showOnStartup) {
			m_UiOptions.ShowTabOnSSMSStart = showOnStartup;
			m_UiOptions.SaveOptions();
		}
	}
}
