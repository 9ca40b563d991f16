/*
 * Lists the choices to save and continue, continue unsaved, or cancel.
 */
namespace ZalriLio.SqlServer.SharedGUI.ViewModels.Partner
{
    public enum SaveResult
    {
        SaveAndContinue,
        DoNotSaveAndContinue,
        Cancel
    }
}
