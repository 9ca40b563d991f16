/*
 * Contract for an editor window: its text, caret position and connection details, plus focusing
 * and refreshing it.
 */
using System;
using System.Drawing;

internal interface IEditorWindow
{
    void SetForegroundWindow();
    String Lines { get; }
    Point CursorCoordinates { get; }
    String ServerName { get; }
    String DatabaseName { get; }
    String UserName { get; }
    String Key { get; }
    bool IsThatYou(IntPtr hwndCaret);
    void Refresh();
}
