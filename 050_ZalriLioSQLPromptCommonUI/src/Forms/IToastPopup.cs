/*
 * Toast popup contract: a settable position, a read-only size, Show, and a Closed event.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.Forms {
    public interface IToastPopup {
        event EventHandler Closed;
        double Left { get; set; }
        double Top { get; set; }
        double Width { get; }
        double Height { get; }

        void Show();
    }
}
