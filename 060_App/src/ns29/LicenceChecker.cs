using Zalrilio.Client.Common.Domain;
using ZalriLio.Client.ActivationPluginShim;

namespace ns29
{
	/// <summary>
	/// The start's first step (AppHost.Main): carries a licence of an older version forward
	/// through the licensing client before anything else runs. Written for this build from its
	/// one caller; the original class is in no file. It makes no licence: the client is asked
	/// for the licence it holds, and only when that names an older version's serial is its
	/// window shown to upgrade it. Whether the product may run is decided afterwards by
	/// DependencyViewerProductLicence.
	/// </summary>
	internal static class LicenceChecker
	{
		/// <summary>
		/// True when the start may go on: nothing to upgrade, or the client's upgrade window was
		/// shown.
		/// </summary>
		public static bool UpgradeOldVersion()
		{
			ILicensingClientGui client = new LicensingClient(new ProductInformation
			{
				ProductName = "SQL Dependency Tracker",
				ProductDisplayName = "SQL Dependency Tracker"
			}, null);
			if (!string.IsNullOrEmpty(client.GetLicence().LegacySerial))
			{
				client.ShowManagementUi(true);
			}
			return true;
		}
	}
}
