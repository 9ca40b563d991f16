/*
 * Toast popup with settable position and size, a Show method and a Closed event.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.Forms
{
    public interface IToastPopup
    {
        event EventHandler Closed;

        double Left { get; set; }

        double Top { get; set; }

        double Width { get; set; }

        double Height { get; set; }

        void Show();
    }
}
