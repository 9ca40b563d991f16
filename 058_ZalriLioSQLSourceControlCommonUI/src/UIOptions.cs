// ReSharper disable InconsistentNaming

namespace ZalriLio.SQLSourceControl.CommonUI
{
	using ZalriLio.SQLSourceControl.CommonUI.Events;
	using ZalriLio.SQLSourceControl.Engine.Interfaces.Ssms;
	using ZalriLio.SqlPrompt.Engine.Options;
	using OptionsBase = ZalriLio.SQLSourceControl.Engine.Utils.OptionsHandling.OptionsBase;
	using ZalriLio.SQLSourceControl.ProductInformation;
	using ZalriLio.SQLSourceControl.UI.Services.Models;

	/// <summary>
	/// Abstract set of persisted UI settings, with storage handled by OptionsBase. Each abstract
	/// property marked with OptionAttribute carries its own default value. After loading, every
	/// property change saves the options until a BeginShutdownEvent arrives.
	/// </summary>
	public abstract class UIOptions :
		OptionsBase,
		IListener<BeginShutdownEvent>,
		IUIOptions
	{
		/// <summary>
		/// Set once by OnNext and never cleared. It is volatile so the write in OnNext is seen by
		/// the change handler even if they run on different threads.
		/// </summary>
		volatile bool m_ShuttingDown;

		protected override void OnLoadComplete()
		{
			base.OnLoadComplete();

			// Check assembly version for a change in version,
			// display tab if so
			if (AssemblyVersion != SscApplication.ProductVersionString)
			{
				// A stored AssemblyVersion that differs from the running product version forces
				// the tab to show at SSMS start. This includes the null default, which is what a
				// first run sees.
				ShowTabOnSSMSStart = true;
			}

			// Any channel other than the two accepted strings, for example an empty value, is
			// reset to Default.
			if (UpdateChannel != "Default" && UpdateChannel != "Frequent Updates")
			{
				UpdateChannel = "Default";
			}

			// Recorded after the comparison, so the next load compares against this version and
			// the tab is forced only once per version change.
			AssemblyVersion = SscApplication.ProductVersionString;

			// Subscribed only after the corrections above, so those assignments do not go through
			// UIOptions_PropertiesChanged.
			PropertiesChanged += UIOptions_PropertiesChanged;
		}

		private void UIOptions_PropertiesChanged(object sender, PropertiesChangedEventArgs e)
		{
			// Once shutdown has begun, changes are no longer saved.
			if (m_ShuttingDown)
				return;

			SaveOptions();
		}

		[OptionAttribute(DefaultValue = UiDevelopmentModel.AdvancedWorkflows)]
		public abstract UiDevelopmentModel PreferredDevelopmentModel { get; set; }

		[OptionAttribute(DefaultValue = "")]
		public abstract string PreferredCommandLineHooks { get; set; }

		[OptionAttribute(DefaultValue = false)]
		public abstract bool CloseProgressDialogsOnCompletion { get; set; }

		[OptionAttribute(DefaultValue = true)]
		public abstract bool ShowTabOnSSMSStart { get; set; }

		[OptionAttribute(DefaultValue = null)]
		public abstract string AssemblyVersion { get; set; }

		[OptionAttribute(DefaultValue = false)]
		public abstract bool PostAddToolTipDismissed { get; set; }

		[OptionAttribute(DefaultValue = false)]
		public abstract bool PostLinkToolTipDismissed { get; set; }

		[OptionAttribute(DefaultValue = false)]
		public abstract bool PostConflictInteractiveHelpShown { get; set; }

		[OptionAttribute(DefaultValue = false)]
		public abstract bool PreviouslyLinked { get; set; }

		[OptionAttribute(DefaultValue = false)]
		public abstract bool ShowServerNameOnTabs { get; set; }

		/// <summary>
		/// The ShowHistory, RevertChanges, ConfigureData and ConfigureFiltering forms each store
		/// position, size and maximized state. All four default to 20,20 with width 1000, and every
		/// height is 700 except RevertChanges at 584.
		/// </summary>
		[OptionAttribute(DefaultValue = 20)]
		public abstract int ShowHistoryFormX { get; set; }

		[OptionAttribute(DefaultValue = 20)]
		public abstract int ShowHistoryFormY { get; set; }

		[OptionAttribute(DefaultValue = 1000)]
		public abstract int ShowHistoryFormWidth { get; set; }

		[OptionAttribute(DefaultValue = 700)]
		public abstract int ShowHistoryFormHeight { get; set; }

		[OptionAttribute(DefaultValue = false)]
		public abstract bool ShowHistoryFormMaximized { get; set; }

		[OptionAttribute(DefaultValue = 20)]
		public abstract int RevertChangesFormX { get; set; }

		[OptionAttribute(DefaultValue = 20)]
		public abstract int RevertChangesFormY { get; set; }

		[OptionAttribute(DefaultValue = 1000)]
		public abstract int RevertChangesFormWidth { get; set; }

		[OptionAttribute(DefaultValue = 584)]
		public abstract int RevertChangesFormHeight { get; set; }

		[OptionAttribute(DefaultValue = false)]
		public abstract bool RevertChangesFormMaximized { get; set; }

		[OptionAttribute(DefaultValue = 20)]
		public abstract int ConfigureDataFormX { get; set; }

		[OptionAttribute(DefaultValue = 20)]
		public abstract int ConfigureDataFormY { get; set; }

		[OptionAttribute(DefaultValue = 1000)]
		public abstract int ConfigureDataFormWidth { get; set; }

		[OptionAttribute(DefaultValue = 700)]
		public abstract int ConfigureDataFormHeight { get; set; }

		[OptionAttribute(DefaultValue = false)]
		public abstract bool ConfigureDataFormMaximized { get; set; }

		[OptionAttribute(DefaultValue = 20)]
		public abstract int ConfigureFilteringFormX { get; set; }

		[OptionAttribute(DefaultValue = 20)]
		public abstract int ConfigureFilteringFormY { get; set; }

		[OptionAttribute(DefaultValue = 1000)]
		public abstract int ConfigureFilteringFormWidth { get; set; }

		[OptionAttribute(DefaultValue = 700)]
		public abstract int ConfigureFilteringFormHeight { get; set; }

		[OptionAttribute(DefaultValue = false)]
		public abstract bool ConfigureFilteringFormMaximized { get; set; }

		[OptionAttribute(DefaultValue = "cmd.exe")]
		public abstract string CommandPromptExecutable { get; set; }

		[OptionAttribute(DefaultValue = true)]
		public abstract bool DisplaySqlSourceControlToolbar { get; set; }

		[OptionAttribute(DefaultValue = true)]
		public abstract bool StartedForTheFirstTime { get; set; }

		/// <summary>
		/// The default of 7000 milliseconds is seven seconds.
		/// </summary>
		[OptionAttribute(DefaultValue = 7000)]
		public abstract int ToastNotificationDelayInMilliseconds { get; set; }

		[OptionAttribute(DefaultValue = "Default")]
		public abstract string UpdateChannel { get; set; }

		/// <summary>
		/// These explicit IUIOptions members expose OptionsBase's key-based access to callers that
		/// hold only the interface.
		/// </summary>
		void IUIOptions.SetValue(string key, object value)
		{
			SetValue(key, value);
		}

		object IUIOptions.GetValue(string key)
		{
			return GetValue(key);
		}

		object IUIOptions.GetDefaultValue(string key)
		{
			return GetDefaultValue(key);
		}

		string[] IUIOptions.GetKeys(bool get, bool set)
		{
			return GetKeys(get, set);
		}

		/// <summary>
		/// Only sets the flag; it does not save anything.
		/// </summary>
		public void OnNext(BeginShutdownEvent message)
		{
			m_ShuttingDown = true;
		}

		[OptionAttribute(DefaultValue = true)]
		public abstract bool EnableLockIcons { get; set; }

		[OptionAttribute(DefaultValue = true)]
		public abstract bool IncludeDependenciesCheckbox { get; set; }

		[OptionAttribute(DefaultValue = true)]
		public abstract bool ShowPullConfirmation { get; set; }

		[OptionAttribute(DefaultValue = true)]
		public abstract bool ShowPushConfirmation { get; set; }

		[OptionAttribute(DefaultValue = false)]
		public abstract bool DisableAutoRefresh { get; set; }

		[OptionAttribute(DefaultValue = false)]
		public abstract bool AlwaysEnableMigrationsPage { get; set; }
	}
}
