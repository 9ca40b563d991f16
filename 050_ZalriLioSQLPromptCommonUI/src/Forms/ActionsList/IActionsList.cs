/*
 * Window-like actions list with settable Left and Top, read-only ActualHeight, Show, Close and a
 * Closed event.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.ActionsList
{
    public interface IActionsList
    {
        event EventHandler Closed;

        double ActualHeight { get; }

        double Left { get; set; }

        double Top { get; set; }

        void Show();

        void Close();
    }
}
