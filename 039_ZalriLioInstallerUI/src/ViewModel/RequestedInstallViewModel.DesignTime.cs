#region

using System;
using ZalriLio.Installer.Model.Interfaces;
using ZalriLio.Installer.Model.Interfaces.Product;
using ZalriLio.Installer.Model.Product;

#endregion

namespace ZalriLio.Installer.UI.ViewModel {
  public partial class RequestedInstallViewModel {
    /// <summary>
    /// A requested install of a product known only by its name, for the designer: no version, no
    /// installer, the default folder empty.
    /// </summary>
    public class DesignTimeRequestedInstall : IRequestedInstall {
      public DesignTimeRequestedInstall(string name) {
        Product = new AvailableProduct(new GuidProductIdentifier(Guid.NewGuid()), name, new Version(), string.Empty, null, null, null);
      }

      public IAvailableProduct Product { get; }

      public IInstallOptions InstallOptions => null;
    }
  }
}
