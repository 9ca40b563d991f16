/*
 * Holds the requested-install view models in a read-only ViewModelCollection and re-raises its
 * PropertyChanged and CollectionChanged events. It can be built from existing view models or from
 * IRequestedInstall entries. Each entry gets a new RequestedInstallViewModel that starts at its
 * product's default install path. Every collection member forwards to the inner collection, so the
 * mutators throw NotSupportedException and Count is fixed at construction.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using ZalriLio.Installer.Model.Interfaces;

#endregion

namespace ZalriLio.Installer.UI.ViewModel {
  public class RequestedInstallViewModelCollection : IRequestedInstallViewModelCollection {
    private readonly IViewModelCollection<IRequestedInstallViewModel> m_Collection;

    public RequestedInstallViewModelCollection(IEnumerable<IRequestedInstallViewModel> collection) {
      m_Collection = new ViewModelCollection<IRequestedInstallViewModel>(collection);
      // A property change on any item reaches subscribers here with the inner collection as the
      // sender and a null property name.
      m_Collection.PropertyChanged += (sender, args) => PropertyChanged?.Invoke(sender, args);
      m_Collection.CollectionChanged += (sender, args) => CollectionChanged?.Invoke(sender, args);
    }

    public RequestedInstallViewModelCollection(IEnumerable<IRequestedInstall> requestedInstalls) {
      // The projection runs once, when the inner collection copies it into a list.
      var items = requestedInstalls.Select(x => new RequestedInstallViewModel(x)).Cast<IRequestedInstallViewModel>();
      m_Collection = new ViewModelCollection<IRequestedInstallViewModel>(items);
      m_Collection.PropertyChanged += (sender, args) => PropertyChanged?.Invoke(sender, args);
      m_Collection.CollectionChanged += (sender, args) => CollectionChanged?.Invoke(sender, args);
    }

    public event PropertyChangedEventHandler PropertyChanged;
    public event NotifyCollectionChangedEventHandler CollectionChanged;

    public IEnumerator<IRequestedInstallViewModel> GetEnumerator() {
      return m_Collection.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }

    /// <summary>
    /// Forwards to ViewModelCollection.Add, which throws NotSupportedException, and Clear and
    /// Remove behave the same way.
    /// </summary>
    public void Add(IRequestedInstallViewModel item) {
      m_Collection.Add(item);
    }

    public void Clear() {
      m_Collection.Clear();
    }

    public bool Contains(IRequestedInstallViewModel item) {
      return m_Collection.Contains(item);
    }

    public void CopyTo(IRequestedInstallViewModel[] array, int arrayIndex) {
      m_Collection.CopyTo(array, arrayIndex);
    }

    public bool Remove(IRequestedInstallViewModel item) {
      return m_Collection.Remove(item);
    }

    public int Count => m_Collection.Count;
    public bool IsReadOnly => m_Collection.IsReadOnly;
  }
}
