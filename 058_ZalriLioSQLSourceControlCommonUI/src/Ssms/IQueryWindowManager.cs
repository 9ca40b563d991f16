/*
 * Query window operations: create a decorated window with a control on top, initial content, a
 * connection and a title; close a control's window without saving; read the active window's text.
 */
using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.CommonUI.Ssms;

public interface IQueryWindowManager
{
    void CreateDecoratedQueryWindow(
        System.Windows.Forms.Control topControl,
        string initialContent,
        IDatabaseConnection connectionInformation,
        string queryEditorTitle);

    void CloseWithoutSaving<T>(T controlToClose)
        where T : System.Windows.Forms.Control;
    
    string GetActiveQueryWindowText();
}
