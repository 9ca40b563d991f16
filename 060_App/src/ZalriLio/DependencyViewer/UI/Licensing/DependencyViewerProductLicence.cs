using System.Windows.Forms;
using ZalriLio.Client.ActivationPluginShim;
using Zalrilio.Client.Common.Domain;
using ZalriLio.DependencyViewer.UsageReporting;

namespace ZalriLio.DependencyViewer.UI.Licensing
{
	/// <summary>
	/// The Dependency Tracker's product licence, asked of the licensing client as the other
	/// products ask it. Written for this build from its callers (AppHost's start and close,
	/// SsmsIntegration): the product may run only while the client reports it licensed or in
	/// trial, and Verify shows the client's licence window over the main form when it may not.
	/// </summary>
	internal class DependencyViewerProductLicence
	{
		private readonly Form owner;

		private readonly ILicensingClientGui client;

		private Licence licence;

		public DependencyViewerProductLicence(Form owner, DependencyTrackerApplicationUsageHelper usageHelper)
		{
			this.owner = owner;
			client = new LicensingClient(new ProductInformation
			{
				ProductName = "SQL Dependency Tracker",
				ProductDisplayName = "SQL Dependency Tracker"
			}, null);
			licence = client.GetLicence();
			client.LicenceUpdated += updated => licence = updated;
		}

		public bool IsLicensed => licence.IsLicensed;

		public bool ProductMayRun => licence.IsLicensed || licence.IsTrial;

		public void Verify()
		{
			if (!ProductMayRun)
			{
				client.ShowManagementUi(owner != null);
				licence = client.GetLicence();
			}
		}
	}
}
