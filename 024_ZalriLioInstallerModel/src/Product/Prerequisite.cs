using ZalriLio.Installer.Model.Interfaces;

namespace ZalriLio.Installer.Model.Product
{
	/// <summary>
	/// A prerequisite is something that needs to be installed before an available product.
	/// </summary>
	public class Prerequisite : IInstallable
	{
		public Prerequisite(IInstallationProvider installationProvider, string displayName,
			bool shouldBeDisplayed)
		{
			DisplayName = displayName;
			ShouldBeDisplayed = shouldBeDisplayed;
			InstallationProvider = installationProvider;
		}

	    public IInstallationProvider InstallationProvider { get; }
	    public string DisplayName { get; }
	    public bool ShouldBeDisplayed { get; }
		/// <summary>
		/// Each read returns a new empty action, so a prerequisite never requests a launch, and
		/// changes to the returned object are lost.
		/// </summary>
		public PostInstallAction PostInstallAction => new PostInstallAction();
		public override string ToString()
		{
			return "Prerequisite: " + DisplayName;
		}
	}
}
