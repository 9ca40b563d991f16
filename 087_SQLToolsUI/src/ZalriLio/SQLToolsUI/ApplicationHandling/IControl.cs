/*
 * Declares a subset of Windows Forms Control members, so a class deriving from Control implements
 * it through its inherited members and can be handled through this interface along with
 * IDisposable.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public interface IControl : IDisposable
    {
        Control Parent { get; }

        Color BackColor { get; set; }

        event PaintEventHandler Paint;

        DockStyle Dock { get; set; }

        Size Size { get; set; }

        Point Location { get; set; }

        Padding Margin { get; set; }

        string Name { get; set; }

        int TabIndex { get; set; }

        bool Visible { get; set; }

        bool Focus();

        event EventHandler SizeChanged;
    }
}
