using System.Runtime.CompilerServices;
using ZalriLio.Compare.CommonUI.Interfaces.LicensingService;

namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Connection
{
	/// <summary>
	/// Provides information relevant to the user regarding the current edition
	/// </summary>
	internal class LicensingEditionViewModel : ILicensingEditionViewModel
	{
		private readonly ILicensingService m_LicensingService;

		/// <summary>
		/// Initialize the view-model for determining which features are availble in the current edition
		/// </summary>
		public LicensingEditionViewModel(ILicensingService licensingService)
		{
			m_LicensingService = licensingService;
		}

		/// <inheritdoc/>
		public bool EnableProFeatures => m_LicensingService.InTrial || m_LicensingService.IsProEdition;

		/// <inheritdoc/>
		public bool ShowProRosette => m_LicensingService.InTrial || !m_LicensingService.IsProEdition;
	}
}
