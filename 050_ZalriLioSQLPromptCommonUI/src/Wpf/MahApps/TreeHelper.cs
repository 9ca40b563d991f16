using System.Windows;
using System.Windows.Media;

namespace ZalriLio.SQLPrompt.CommonUI.Wpf.MahApps
{
	public static class TreeHelper
	{
		/// <summary>
		/// Finds a Parent of a given item on the visual tree.
		/// </summary>
		/// <typeparam name="T">The type of the queried item.</typeparam>
		/// <param name="child">A direct or indirect child of the queried item.</param>
		/// <returns>The first parent item that matches the submitted type parameter.
		/// If not matching item can be found, a null reference is being returned.</returns>
		public static T TryFindParent<T>(this DependencyObject child)
			where T : DependencyObject
		{
			// get parent item
			var parentObject = GetParentObject(child);

			// we've reached the end of the tree
			if (parentObject == null)
				return null;

			// check if the parent matches the type we're looking for
			if (parentObject is T parent)
			{
				return parent;
			}
			else
			{
				// use recursion to proceed with next level
				return TryFindParent<T>(parentObject);
			}
		}

		/// <summary>
		/// This method is an alternative to WPF's
		/// <see cref="VisualTreeHelper.GetParent"/> method, which also
		/// supports content elements. Keep in mind that for content elements,
		/// this method falls back to the logical tree of the element!
		/// </summary>
		/// <param name="child">The item to be processed.</param>
		/// <returns>The submitted item's parent, if available. Otherwise null.</returns>
		public static DependencyObject GetParentObject(this DependencyObject child)
		{
			// A null child yields null, so TryFindParent on null returns null instead of throwing.
			if (child == null)
			{
				return null;
			}

			//handle content elements separately
			var contentElement = child as ContentElement;
			if (contentElement != null)
			{
				// The content parent comes first. Only when there is none does this fall back to
				// the logical parent of a FrameworkContentElement. A plain ContentElement with no
				// content parent yields null and never reaches the visual tree.
				var parent = ContentOperations.GetParent(contentElement);
				if (parent != null)
				{
					return parent;
				}

				var fce = contentElement as FrameworkContentElement;
				return fce?.Parent;
			}

			var frameworkElement = child as FrameworkElement;
			if (frameworkElement != null)
			{
				// A FrameworkElement's logical parent takes precedence. The visual parent is used
				// only when the element has no logical parent, for example when a template created
				// it.
				var parent = frameworkElement.Parent;
				if (parent != null)
				{
					return parent;
				}
			}

			//also try searching for parent in framework elements (such as DockPanel, etc)
			return VisualTreeHelper.GetParent(child);
		}
	}
}
