using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;

namespace ZalriLio.Installer.UI.ViewModel
{
  /// <summary>
  /// A read-only collection of view models that tells the view when it or any item changes.
  /// </summary>
  public interface IViewModelCollection<T> : ICollection<T>, INotifyPropertyChanged, INotifyCollectionChanged
    where T : INotifyPropertyChanged {
  }

  public interface IRequestedInstallViewModelCollection : IViewModelCollection<IRequestedInstallViewModel> {
  }

  public interface IAvailableProductViewModelCollection : IViewModelCollection<IAvailableProductViewModel> {
  }
}
