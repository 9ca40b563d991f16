using System;
using System.Windows.Forms;

namespace ZalriLio.SqlServer.SharedGUI.Utils
{
  /// <summary>
  /// Copying to the clipboard often throws an exception as another app is using the clipboard. This class provides a simple way of dealing with these exceptions.
  /// </summary>
  public static class ClipboardHelper
  {
    /// <summary>
    /// Uses the Windows Forms clipboard. Any exception is shown in a message box and not rethrown,
    /// so callers cannot tell that the copy failed.
    /// </summary>
    public static void SetText(string text)
    {
      try
      {
        Clipboard.SetText(text);
      }
      catch (Exception ex)
      {
        DisplayClipboardError(ex);
      }
    }

    /// <summary>
    /// Uses the WPF clipboard. When copy is true, the data stays on the clipboard after the
    /// application exits.
    /// </summary>
    public static void SetDataObject(object data, bool copy)
    {
      try
      {
        System.Windows.Clipboard.SetDataObject(data, copy);
      }
      catch (Exception ex)
      {
        DisplayClipboardError(ex);
      }
    }

    private static void DisplayClipboardError(Exception exception)
    {
      MessageBox.Show("Error copying text to the clipboard: " + exception.Message + "\nThis may happen if another application has the clipboard locked", 
        "Error copying text to the clipboard", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
    }
  }
}
