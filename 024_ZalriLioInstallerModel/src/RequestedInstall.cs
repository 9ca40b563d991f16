/*
 * Pairs a chosen product with its install options. The options may be null at construction and
 * assigned later through the setter.
 */
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Interfaces.Product;

namespace ZalriLio.Installer.Model
{
	public class RequestedInstall : IRequestedInstall
	{
		public RequestedInstall(IAvailableProduct product, IInstallOptions options = null)
		{
			Product = product;
			InstallOptions = options;
		}

		public IAvailableProduct Product { get; }

		public IInstallOptions InstallOptions { get; set; }
	}
}
