/*
 * Window collection overloads adding caption display, a closeable and refresh support, plus the
 * window manager with load and closed events, activate, close, messages, windows, status bar,
 * command bar control, content and visibility.
 */
using System;
using System.Windows.Forms;

namespace Reflector
{
    /// <summary>
    /// Internal extension whose Add overloads each take one more argument than the previous one.
    /// </summary>
    internal interface IWindowCollection2 : IWindowCollection, System.Collections.ICollection, System.Collections.IEnumerable
    {
        IWindow Add(string identifier, Control content, string caption, bool showCaption);
        IWindow Add(string identifier, Control content, string caption, bool showCaption, ICloseable closeable);
        IWindow Add(string identifier, Control content, string caption, bool showCaption, ICloseable closeable, IRefreshSupport refreshSupport);
    }

    public interface IWindowManager
    {
        event EventHandler Load;
        event EventHandler Closed;
        
        void Activate();
        void Close();
        void ShowMessage(string message);

        IWindowCollection Windows { get; }

        IStatusBar StatusBar { get; }
        Control CommandBarManager { get; set; }

        Control Content { get; set; }

        bool Visible { get; set; }
    }
}
