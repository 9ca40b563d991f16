/*
 * Window with a caption, a content control, settable visibility and Focus.
 */
using Reflector;
using System.Windows.Forms;

namespace Reflector
{
    public interface IWindow
    {
        string Caption { get; }
        Control Content { get; }
        bool Visible { get; set; }
        void Focus();
    }
}
