/*
 * Windows keyed by string identifier: add with content and caption, remove, and look up by
 * identifier.
 */
namespace Reflector
{
    public interface IWindowCollection : System.Collections.ICollection, System.Collections.IEnumerable
    {
        IWindow Add(string identifier, System.Windows.Forms.Control content, string caption);
        void Remove(string identifier);
        
        IWindow this[string identifier] { get; }
    }
}
