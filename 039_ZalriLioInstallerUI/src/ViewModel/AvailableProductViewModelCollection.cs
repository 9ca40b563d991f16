/*
 * Wraps a read-only ViewModelCollection of available-product view models and re-raises its
 * PropertyChanged and CollectionChanged events as its own. One constructor builds an
 * AvailableProductViewModel from each IAvailableProduct and gives every one the same extract-mode
 * and connection flags. The other constructor takes view models that are already built. Every
 * ICollection member forwards to the inner collection, so Add, Clear and Remove throw
 * NotSupportedException there and IsReadOnly is true.
 */
#region

using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using ZalriLio.Installer.Model.Interfaces.Product;

#endregion

namespace ZalriLio.Installer.UI.ViewModel {
  public class AvailableProductViewModelCollection : IAvailableProductViewModelCollection {
    private readonly IViewModelCollection<IAvailableProductViewModel> m_Collection;

    public AvailableProductViewModelCollection(IEnumerable<IAvailableProduct> availableInstalls, bool extractMode,
      bool hasInternetConnection) {
      // Select is lazy, and the inner collection's ToList runs it once, so each product gets
      // exactly one view model.
      var items = availableInstalls.Select(s =>
          new AvailableProductViewModel(s, extractMode, hasInternetConnection))
        .Cast<IAvailableProductViewModel>();

      m_Collection = new ViewModelCollection<IAvailableProductViewModel>(items);
      // The handlers pass the inner sender through, so subscribers see the inner collection, not
      // this wrapper, as the sender.
      m_Collection.PropertyChanged += (sender, args) => PropertyChanged?.Invoke(sender, args);
      m_Collection.CollectionChanged += (sender, args) => CollectionChanged?.Invoke(sender, args);
    }

    public AvailableProductViewModelCollection(IEnumerable<IAvailableProductViewModel> collection) {
      m_Collection = new ViewModelCollection<IAvailableProductViewModel>(collection);
      m_Collection.PropertyChanged += (sender, args) => PropertyChanged?.Invoke(sender, args);
      m_Collection.CollectionChanged += (sender, args) => CollectionChanged?.Invoke(sender, args);
    }

    public event PropertyChangedEventHandler PropertyChanged;
    public event NotifyCollectionChangedEventHandler CollectionChanged;

    public IEnumerator<IAvailableProductViewModel> GetEnumerator() {
      return m_Collection.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }

    /// <summary>
    /// Forwards to ViewModelCollection.Add, which throws NotSupportedException.
    /// </summary>
    public void Add(IAvailableProductViewModel item) {
      m_Collection.Add(item);
    }

    public void Clear() {
      m_Collection.Clear();
    }

    public bool Contains(IAvailableProductViewModel item) {
      return m_Collection.Contains(item);
    }

    public void CopyTo(IAvailableProductViewModel[] array, int arrayIndex) {
      m_Collection.CopyTo(array, arrayIndex);
    }

    public bool Remove(IAvailableProductViewModel item) {
      return m_Collection.Remove(item);
    }

    public int Count => m_Collection.Count;
    public bool IsReadOnly => m_Collection.IsReadOnly;
  }
}
