using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace ZalriLio.Shared.Controls.UI
{
    public static class AboutBox
    {
        /// <summary>
        /// Callback handed to the dialog through its EasterEgg property.
        /// </summary>
        public delegate void EasterEgg();

        public static void ShowAboutBoxDialog(Form parent, bool isActivated, string serialNumber, string edition,
            Image productImage, HelpEventHandler helpEventHandler, EasterEgg showEasterEggDelegate)
        {
            // GetEntryAssembly returns null when there is no managed entry point, and the next
            // overload then throws ArgumentNullException for "assembly".
            ShowAboutBoxDialog(parent, Assembly.GetEntryAssembly(), isActivated, serialNumber, edition, productImage,
                               helpEventHandler, showEasterEggDelegate);
        }

        public static void ShowAboutBoxDialog(Form parent, Assembly assembly, bool isActivated, string serialNumber,
            string edition, Image productImage, HelpEventHandler helpEventHandler, EasterEgg showEasterEggDelegate)
        {
            if (assembly == null)
            {
                throw new ArgumentNullException("assembly");
            }
            if (parent == null)
            {
                throw new ArgumentNullException("parent", "The AboutBox needs a parent form.");
            }
            // A serial number is required only when activated; an unactivated product may pass
            // null or empty.
            if (isActivated && String.IsNullOrEmpty(serialNumber))
            {
                throw new ArgumentException("The value of the serialNumber parameter is null or empty but the product is activated.");
            }
            // ShowDialog does not dispose the form, so the using block releases it once the dialog
            // is closed.
            using (var dialog = new SharedProductIDControl2(assembly, parent.Icon, productImage, false))
            {
                // The help handler is optional; null simply leaves HelpRequested unsubscribed.
                if (helpEventHandler != null)
                {
                    dialog.HelpRequested += helpEventHandler;
                }
                dialog.IsActivated = isActivated;
                dialog.SerialNumber = serialNumber;
                dialog.Edition = edition;
                dialog.EasterEgg = showEasterEggDelegate;
                dialog.StartPosition = FormStartPosition.CenterParent;
                // Blocks until the user closes the dialog, with the parent as owner.
                dialog.ShowDialog(parent);
            }
        }

        /// <summary>
        /// An IWin32Window has no Icon, so the icon and other details come in as arguments; this
        /// overload does not check them for null.
        /// </summary>
        public static void ShowAboutBoxDialog(IWin32Window parent, string assemblyTitle, string assemblyCopyright,
            Version productVersion, bool isActivated, string serialNumber, string edition, Icon productIcon,
            Image productImage, HelpEventHandler helpEventHandler, EasterEgg showEasterEggDelegate)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent", "The AboutBox needs a parent form.");
            }
            if (isActivated && String.IsNullOrEmpty(serialNumber))
            {
                throw new ArgumentException("The value of the serialNumber parameter is null or empty but the product is activated.");
            }
            using (var dialog = new SharedProductIDControl2(assemblyTitle, assemblyCopyright, productVersion, productIcon, productImage, false))
            {
                if (helpEventHandler != null)
                {
                    dialog.HelpRequested += helpEventHandler;
                }
                dialog.IsActivated = isActivated;
                dialog.SerialNumber = serialNumber;
                dialog.Edition = edition;
                dialog.EasterEgg = showEasterEggDelegate;
                dialog.StartPosition = FormStartPosition.CenterParent;
                dialog.ShowDialog(parent);
            }
        }
    }
}
