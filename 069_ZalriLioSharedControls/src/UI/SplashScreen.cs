using System;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;

namespace ZalriLio.Shared.Controls.UI {
    public static class SplashScreen {
        /// <summary>
        /// Marked obsolete as an error, so callers fail to compile; the throw is reached only
        /// through reflection or other late binding.
        /// </summary>
        [Obsolete("Please specify an icon for alt-tab usage and IsActivated, StrEdition no longer used on splash screen", true)]
        public static Form ShowSplashScreen(Image logo, bool isActivated, string strEdition) {
            throw new NotSupportedException();
        }

        [Obsolete("Please specify an icon for alt-tab usage and IsActivated, StrEdition no longer used on splash screen", true)]
        public static Form ShowSplashScreen(Image logo, Assembly assembly, bool isActivated, string strEdition) {
            throw new NotSupportedException();
        }

        [Obsolete("Please specify an icon for alt-tab usage and IsActivated, StrEdition no longer used on splash screen", true)]
        public static Form ShowSplashScreen(Image logo, string assemblyName, string assemblyCopyright, Version assemblyVersion, bool isActivated, string strEdition) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Obsolete only as a warning, so existing calls still compile; isActivated and strEdition
        /// are discarded.
        /// </summary>
        [Obsolete("IsActivated, StrEdition no longer used on splash screen")]
        public static Form ShowSplashScreen(Image logo, Icon icon, string assemblyName, string assemblyCopyright, Version assemblyVersion, bool isActivated, string strEdition) {
            return ShowSplashScreen(logo, icon, assemblyName, assemblyCopyright, assemblyVersion);
        }

        [Obsolete("IsActivated, StrEdition no longer used on splash screen")]
        public static Form ShowSplashScreen(Image logo, Icon icon, Assembly assembly, bool isActivated, string strEdition) {
            return ShowSplashScreen(logo, icon, assembly);
        }

        [Obsolete("IsActivated, StrEdition no longer used on splash screen")]
        public static Form ShowSplashScreen(Image logo, Icon icon, bool isActivated, string strEdition) {
            return ShowSplashScreen(logo, icon);
        }

        public static Form ShowSplashScreen(Image logo, Icon icon) {
            // Takes details from the process's entry assembly, not from the calling assembly.
            return ShowSplashScreen(logo, icon, Assembly.GetEntryAssembly());
        }

        public static Form ShowSplashScreen(Image logo, Icon icon, Assembly assembly) {
            // Nothing is kept in a static field, so the returned reference is the caller's only
            // handle on the shown form.
            var splashScreen = new SharedProductIDControl2(assembly, icon, logo, true);
            splashScreen.ShowSplash();
            return splashScreen;
        }

        public static Form ShowSplashScreen(Image logo, Icon icon, string assemblyName, string assemblyCopyright, Version assemblyVersion) {
            // Uses the supplied strings and version as given, without reading any assembly.
            var splashScreen = new SharedProductIDControl2(assemblyName, assemblyCopyright, assemblyVersion, icon, logo, true);

            splashScreen.ShowSplash();
            return splashScreen;
        }
    }
}
