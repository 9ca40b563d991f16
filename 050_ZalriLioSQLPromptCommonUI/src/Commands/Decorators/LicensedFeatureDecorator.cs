/*
 * Gates a wrapped command on the overall licensing status. When IsEnabled is false, the command's
 * Enabled flag is cleared and Execute does nothing, and the tooltip explains expired or missing
 * licences based on the current Edition.
 */
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Metadata.Commands;
using LicensingState = ZalriLio.SqlPrompt.Metadata.Options.Edition;

namespace ZalriLio.SQLPrompt.CommonUI.Commands.Decorators
{
	public class LicensedFeatureDecorator : AbstractCommandDecorator
	{
		private readonly ILicensingStatus _licensingStatus;

		public LicensedFeatureDecorator(ICommand decorated, ILicensingStatus licensingStatus) : base(decorated)
		{
			_licensingStatus = licensingStatus;
		}

		protected override string DecoratorName => "LicensedFeature";

		protected bool TrialExpired => _licensingStatus.Edition == LicensingState.TrialExpired;
		protected bool SubscriptionExpired => _licensingStatus.Edition == LicensingState.SubscriptionExpired;
		protected bool LoginRequired => _licensingStatus.Edition == LicensingState.LoginRequired;

		/// <summary>
		/// Checks run in order: trial expired, subscription expired, login required. Only when none
		/// of these editions applies does the wrapped tooltip show, and this check does not consult
		/// IsEnabled.
		/// </summary>
		public override string Tooltip
		{
			get
			{
				if (TrialExpired)
				{
					return "Your trial has expired. Purchase SQL Prompt to continue using this feature.";
				}

				if (SubscriptionExpired)
				{
					return "Your subscription has expired. Purchase SQL Prompt to continue using this feature.";
				}

				if (LoginRequired)
				{
					return "Log in to start your trial or activate your licence of SQL Prompt.";
				}

				return base.Tooltip;
			}
		}

		/// <summary>
		/// Unlike the other gating decorators here, this clears Enabled rather than Supported.
		/// </summary>
		public override CommandStatus Status =>
			_licensingStatus.IsEnabled ? base.Status : (base.Status & ~CommandStatus.Enabled);

        public override void Execute()
		{
			if (_licensingStatus.IsEnabled)
			{
				base.Execute();
			}
		}
	}
}
