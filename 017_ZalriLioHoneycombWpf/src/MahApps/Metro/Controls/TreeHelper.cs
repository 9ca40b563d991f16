/*
 * Walks upward from an element, mixing the logical and visual trees so that content elements,
 * which have no visual parent, still resolve. TryFindParent steps up one level at a time through
 * GetParentObject and returns the first ancestor of type T. The child itself is never tested, and
 * reaching the root with no match gives null.
 */
using System.Windows;
using System.Windows.Media;

namespace MahApps.Metro.Controls
{
    public static class TreeHelper
    {
        public static T TryFindParent<T>(this DependencyObject child) where T : DependencyObject {
            var parentObject = child.GetParentObject();

            if (parentObject == null)
                return null;

            var parent = parentObject as T;
            if (parent != null)
                return parent;

            return parentObject.TryFindParent<T>();
        }

        public static DependencyObject GetParentObject(this DependencyObject child)
        {
            if (child == null)
                return null;

            // Content elements are not visuals, so they need the content parent first and the
            // logical Parent second, instead of VisualTreeHelper.
            var contentElement = child as ContentElement;

            if (contentElement != null) {
                var parent = ContentOperations.GetParent(contentElement);
                if (parent != null)
                    return parent;

                var fce = contentElement as FrameworkContentElement;
                return fce == null ? null : fce.Parent;
            }

            // The visual parent is preferred. The logical Parent is a fallback for framework
            // elements that have no visual parent, such as a templated element that is not yet in
            // a visual tree.
            var visualParent = VisualTreeHelper.GetParent(child);
            if (visualParent != null)
                return visualParent;

            var frameworkElement = child as FrameworkElement;
            if (frameworkElement != null) {
                var parent = frameworkElement.Parent;
                if (parent != null)
                    return parent;
            }

            return null;
        }
    }
}
