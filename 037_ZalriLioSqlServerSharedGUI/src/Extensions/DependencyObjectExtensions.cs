using System.Collections.Generic;
using System.Windows;

namespace ZalriLio.SqlServer.SharedGUI.Extensions
{
    public static class DependencyObjectExtensions
    {
        /// <summary>
        /// Every element below root in its logical tree, depth first. The logical tree is walked so
        /// that inline content (a Hyperlink in a TextBlock) is found, and so that it works straight
        /// after InitializeComponent, before any template is applied.
        /// </summary>
        public static IEnumerable<DependencyObject> GetVisuals(this DependencyObject root)
        {
            foreach (var child in LogicalTreeHelper.GetChildren(root))
            {
                if (child is DependencyObject element)
                {
                    yield return element;
                    foreach (var descendant in element.GetVisuals())
                        yield return descendant;
                }
            }
        }
    }
}
