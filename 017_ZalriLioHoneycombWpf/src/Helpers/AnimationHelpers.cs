/*
 * Wraps a single timeline in a new Storyboard aimed at a given object and property. Callers can
 * then begin it without setting up the targeting themselves, because the child timeline inherits
 * the target from its storyboard.
 */
using System.Windows;
using System.Windows.Media.Animation;

namespace ZalriLio.Honeycomb.Wpf.Helpers
{
    public static class AnimationHelpers
    {
        public static Storyboard CreateStoryboard(this Timeline timeline, DependencyObject dependencyObject, DependencyProperty property)
        {
            var storyboard = new Storyboard
            {
                Children = { timeline }
            };
            Storyboard.SetTarget(storyboard, dependencyObject);
            Storyboard.SetTargetProperty(storyboard, new PropertyPath(property));
            return storyboard;
        }
    }
}
