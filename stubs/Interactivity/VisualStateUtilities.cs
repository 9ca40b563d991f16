// Stands in for Microsoft.Expression.Interactions' VisualStateUtilities (Blend behaviours library,
// not served here): GoToState over the framework's VisualStateManager.
using System.Windows;
using System.Windows.Controls;

namespace Microsoft.Expression.Interactivity
{
    public static class VisualStateUtilities
    {
        /// <summary>
        /// A control takes the state from its template's groups (the template is applied first, so a
        /// state set before it loads is not lost); any other element from its own groups.
        /// </summary>
        public static bool GoToState(FrameworkElement element, string stateName, bool useTransitions)
        {
            if (string.IsNullOrEmpty(stateName))
                return false;
            var control = element as Control;
            if (control != null)
            {
                control.ApplyTemplate();
                return VisualStateManager.GoToState(control, stateName, useTransitions);
            }
            return VisualStateManager.GoToElementState(element, stateName, useTransitions);
        }
    }
}
