using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using ICSharpCode.AvalonEdit.Editing;

namespace ZalriLio.SQLPrompt.CommonUI.Forms.Errors.Views
{
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    public partial class ErrorPopup
    {
    }
}
