/*
 * Declares a cancellable-operation contract that reports status through a settable handler, a
 * Win32 version enumeration numbered from zero, and the status delegate.
 */
using System.Security.Permissions;
namespace ZalriLio.Shared.Utils
{
    public interface ICancellable
    {
        /// <summary>
        /// A caller sets this to receive status events from the operation.
        /// </summary>
        StatusEventHandler Status { get; set; }
        void CancelOperation();
    }

    // Enumeration of valid Win32 versions
    public enum OSVersion
    {
        Unknown   = 0,
        Windows95 = 1,
        Windows98 = 2,
        WindowsME = 3,
        WindowsNT351 = 4,
        WindowsNT4   = 5,
        Windows2000  = 6,
        WindowsCE    = 7,
        WindowsXP    = 8,
        Windows2003  = 9,
        Vista        = 10,
    }

    public delegate void StatusEventHandler(object sender, StatusEventArgs e);
}
