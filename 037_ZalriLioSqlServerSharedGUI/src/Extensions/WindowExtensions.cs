using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Interop;

namespace ZalriLio.SqlServer.SharedGUI.Extensions
{
    public static class WindowExtensions
    {
        /// <summary>
        /// The element and everything below it in the logical tree, which (unlike the visual
        /// tree) is there straight after InitializeComponent and holds text elements such as
        /// hyperlinks.
        /// </summary>
        public static IEnumerable<DependencyObject> GetVisuals(this DependencyObject root)
        {
            yield return root;
            foreach (var child in LogicalTreeHelper.GetChildren(root).OfType<DependencyObject>())
                foreach (var descendant in child.GetVisuals())
                    yield return descendant;
        }

        /// <summary>The window's handle; zero until it is shown.</summary>
        public static IntPtr GetHwnd(this Window window)
        {
            return new WindowInteropHelper(window).Handle;
        }
    }
}
