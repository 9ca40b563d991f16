/*
 * Event data carrying an active item of any type and a new-tab flag. Both are fixed by the
 * internal constructor, so they are created only within this assembly.
 */
using System;
using System.Runtime.InteropServices;

namespace Reflector {
  [Serializable]
  [ComVisible(true)]
  public class AssemblyTreeViewActiveItemChangedEventArgs : EventArgs {
    private object m_ActiveItem;

    internal AssemblyTreeViewActiveItemChangedEventArgs(object activeItem, bool isNewTabRequest) {
      m_ActiveItem = activeItem;
      this.IsNewTabRequest = isNewTabRequest;
    }

    public object ActiveItem {
      get { return m_ActiveItem; }
    }

    public bool IsNewTabRequest { get; private set; }
  }
}
