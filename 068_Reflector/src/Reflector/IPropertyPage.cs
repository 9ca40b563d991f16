/*
 * Property page with a title and commit or cancel actions.
 */
using System.Windows.Forms;

namespace Reflector
{
    public interface IPropertyPage
    {
        string Title { get; }

        void Commit();
        void Cancel();
    }
}
