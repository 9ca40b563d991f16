/*
 * Two disposable scopes that swap the WPF mouse override cursor. The first shows the wait cursor
 * and restores the given cursor on dispose. The second does the reverse: it shows the given
 * cursor, and disposing it sets the wait cursor again.
 */
using System;
using System.Windows.Input;
using Cursor = System.Windows.Input.Cursor;
using Cursors = System.Windows.Input.Cursors;

namespace ZalriLio.SqlServer.SharedGUI.Services.CursorAnimations
{
    public class CursorSpinAnimation : IDisposable
    {
        private readonly Cursor m_PreviousCursor;

        public CursorSpinAnimation(Cursor previousCursor)
        {
            m_PreviousCursor = previousCursor;

            Mouse.OverrideCursor = Cursors.Wait;
        }

        public void Dispose()
        {
            Mouse.OverrideCursor = m_PreviousCursor;
        }
    }

    public class PausedCursorSpinAnimation : IDisposable
    {
        public PausedCursorSpinAnimation(Cursor previousCursor) => Mouse.OverrideCursor = previousCursor;

        public void Dispose() => Mouse.OverrideCursor = Cursors.Wait;
    }
}
