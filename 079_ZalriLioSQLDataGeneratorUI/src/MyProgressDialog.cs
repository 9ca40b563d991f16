using ZalriLio.Shared.Controls;

namespace ZalriLio.SQLDataGenerator.UI
{
    /// <summary>
    /// The data generator's progress dialog: the shared ProgressDialogEx, which runs the engine's
    /// tasks while it is shown (ProgressTitle, the Title* texts, AutoQuitDialogBox).
    /// </summary>
    internal class MyProgressDialog : ProgressDialogEx
    {
    }
}
