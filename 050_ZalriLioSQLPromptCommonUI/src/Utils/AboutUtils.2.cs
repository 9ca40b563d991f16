using System;
using System.Windows.Forms;
using ZalriLio.Shared.Controls.UI;
using ZalriLio.SQLPrompt.CommonUI.Properties;
using ZalriLio.SqlPrompt.Core;
using ZalriLio.SqlPrompt.Core.Interop;
using ZalriLio.SqlPrompt.Metadata.Options;
using ZalriLio.SqlPrompt.Metadata.ResourceCache;

namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    internal class AboutUtils
    {
        /// <summary>
        /// Adapts a raw window handle to IWin32Window so it can act as the dialog owner. A zero
        /// handle throws ArgumentNullException, so ShowAboutBox fails before any dialog appears
        /// when no handle is returned.
        /// </summary>
        private class QuickWin32Window : IWin32Window
        {
            private readonly IntPtr _handle;

            public IntPtr Handle => _handle;

            public QuickWin32Window(IntPtr handle)
            {
                if (handle == IntPtr.Zero)
                {
                    throw new ArgumentNullException("handle");
                }

                _handle = handle;
            }
        }
        
        /// <summary>
        /// Standalone and Subscription share the same text, and Unlicensed gives an empty string.
        /// Any value without a case throws ArgumentOutOfRangeException, so a new Edition member
        /// needs a case here.
        /// </summary>
        private static string EditionToString(Edition edition)
        {
            switch (edition)
            {
                case Edition.Unknown:
                    return "unknown";
                case Edition.TrialExpired:
                    return "Trial (expired)";
                case Edition.Trial:
                    return "Trial";
                case Edition.Unlicensed:
                    return "";
                case Edition.Standalone:
                case Edition.Subscription:
                    return "Subscription";
                case Edition.SubscriptionExpired:
                    return "Subscription (expired)";
                case Edition.SubscriptionLogin:
                    return "Sign in required";
                default:
                    throw new ArgumentOutOfRangeException("edition", edition, null);
            }
        }

        public static void ShowAboutBox(bool licenceActivated, Edition edition)
        {
            AboutBox.ShowAboutBoxDialog(new QuickWin32Window(Native.GetActiveWindow()), ProductInfo.ProductName, ProductInfo.ProductCopyright, ProductInfo.ProductVersion, licenceActivated, EditionToString(edition), Resources.SQLPromptIcon, ResourceCache<Resources>.GetBitmap("SQLPromptSplashScreen"), delegate
            {
            });
        }
    }
}
