/*
 * Windows Forms control collection with add, remove, membership test and read-only indexed access.
 */
using System.Collections;
using System.Windows.Forms;

namespace Reflector
{
    public interface IControlCollection : ICollection, IEnumerable
    {
        void Add(Control value);
        void Remove(Control value);

        bool Contains(Control value);

        Control this[int index] { get; }
    }
}
