/*
 * A fixed, read-only list of view models built once from a sequence. It can enumerate, test
 * membership and copy, while Add, Clear and Remove throw NotSupportedException. A property change
 * on any item is re-raised as the collection's own PropertyChanged with a null property name,
 * which WPF treats as every property having changed.
 */
#region

using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Linq;
using ZalriLio.Installer.UI.Properties;
using ZalriLio.Installer.UI.Support;

#endregion

namespace ZalriLio.Installer.UI.ViewModel {
  public class ViewModelCollection<T> : IViewModelCollection<T> where T : INotifyPropertyChanged {
    private readonly List<T> m_Collection;

    public ViewModelCollection(IEnumerable<T> collection) {
      // ToList copies the sequence once, so lazy projections run a single time and later changes
      // to the source are not seen.
      m_Collection = collection.ToList();
      // Count is stored once, and since the list cannot change, it stays equal to the number of
      // items.
      Count = m_Collection.Count;
      foreach (var item in m_Collection) {
        item.PropertyChanged += (o, p) => OnPropertyChanged(null);
      }
    }

    public event PropertyChangedEventHandler PropertyChanged;
    public event NotifyCollectionChangedEventHandler CollectionChanged;

    public IEnumerator<T> GetEnumerator() {
      return m_Collection.GetEnumerator();
    }

    IEnumerator IEnumerable.GetEnumerator() {
      return GetEnumerator();
    }

    public void Add(T item) {
      throw new System.NotSupportedException();
    }

    public void Clear() {
      throw new System.NotSupportedException();
    }

    public bool Contains(T item) {
      return m_Collection.Contains(item);
    }

    public void CopyTo(T[] array, int arrayIndex) {
      m_Collection.CopyTo(array, arrayIndex);
    }

    public bool Remove(T item) {
      throw new System.NotSupportedException();
    }

    public int Count { get; }

    public bool IsReadOnly => true;

    [NotifyPropertyChangedInvocator]
    protected virtual void OnPropertyChanged([CallerMemberName] string propertyName = null) {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
    }

    protected virtual void OnCollectionChanged(NotifyCollectionChangedAction action) {
      CollectionChanged?.Invoke(this, new NotifyCollectionChangedEventArgs(action));
    }
  }
}
