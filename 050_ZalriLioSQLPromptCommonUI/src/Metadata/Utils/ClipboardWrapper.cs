using System.Windows.Forms;

namespace ZalriLio.SqlPrompt.Metadata.Utils
{
    /// <summary>
    /// Copies to the clipboard, and keeps the data there after the add-in's host exits. Another
    /// process can hold the clipboard for a moment, so with retry it is tried again retryTimes
    /// times, retryDelay milliseconds apart; without, it is tried once. If it is still held, the
    /// ExternalException reaches the caller.
    /// </summary>
    public static class ClipboardWrapper
    {
        public static void SafeSetDataObject(object data, bool retry, int retryTimes = 10, int retryDelay = 100)
        {
            Clipboard.SetDataObject(data, true, retry ? retryTimes : 0, retryDelay);
        }
    }
}
