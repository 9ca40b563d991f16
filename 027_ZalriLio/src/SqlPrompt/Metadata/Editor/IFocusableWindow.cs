using System.Drawing;
using System.Windows;
using System.Windows.Forms;

namespace ZalriLio.SqlPrompt.Metadata.Editor
{
    /// <summary>
    /// An entity which can be focused and draw child forms
    /// </summary>
    public interface IFocusableWindow
    {
        /// <summary>
        /// Gets a value indicating whether this instance has focus.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has focus; otherwise, <c>false</c>.
        /// </value>
        bool HasFocus { get; }

        /// <summary>
        /// Gets the rectangle of the window.
        /// </summary>
        Rectangle WindowRect { get; }

        /// <summary>
        /// Focuses the window.
        /// </summary>
        void Focus();

        /// <summary>
        /// Sets or removes the child window.
        /// </summary>
        /// <param name="childForm">The child form, or null to remove the current child form.</param>
        void SetChildWindow(Form childForm);

        /// <summary>
        /// Sets or removes the child window.
        /// </summary>
        /// <param name="childWindow">The child WPF window, or null to remove the current child form.</param>
        void SetChildWindow(Window childWindow);

        
    }
}
