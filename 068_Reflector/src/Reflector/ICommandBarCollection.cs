/*
 * Describes a non-generic collection of command bars. Bars can be added as objects or created from
 * an identifier as a menu bar, tool bar or context menu, and looked up by index or by string
 * identifier.
 */
namespace Reflector
{
    using System.Collections;
    using System.Windows.Forms;

    public interface ICommandBarCollection : ICollection, IEnumerable
    {   
        // Methods
        int Add(ICommandBar commandBar);
        ICommandBar AddMenuBar(string identifier);
        ICommandBar AddToolBar(string identifier);
        ICommandBar AddContextMenu(string identifier);
        void Remove(ICommandBar commandBar);
        void RemoveAt(int index);
        void Clear();
        int IndexOf(ICommandBar commandBar);
        bool Contains(ICommandBar commandBar);

        // Properties
        ICommandBar this[int index] { get; }
        ICommandBar this[string identifier] { get; }
    }
}
