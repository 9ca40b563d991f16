// Stands in for System.Windows.Interactivity's Interaction and BehaviorCollection (Blend behaviours
// library, not served here): the attached collection XAML fills through Interaction.Behaviors; a
// behaviour added to it is attached to the collection's element, one removed is detached.
using System.Collections.Specialized;

namespace System.Windows.Interactivity
{
    public static class Interaction
    {
        private static readonly DependencyProperty BehaviorsProperty = DependencyProperty.RegisterAttached(
            "ShadowBehaviors", typeof(BehaviorCollection), typeof(Interaction), new FrameworkPropertyMetadata(null));

        public static BehaviorCollection GetBehaviors(DependencyObject obj)
        {
            var behaviors = (BehaviorCollection)obj.GetValue(BehaviorsProperty);
            if (behaviors == null)
            {
                behaviors = new BehaviorCollection(obj);
                obj.SetValue(BehaviorsProperty, behaviors);
            }
            return behaviors;
        }
    }

    public sealed class BehaviorCollection : FreezableCollection<Behavior>
    {
        private readonly DependencyObject m_AssociatedObject;

        internal BehaviorCollection(DependencyObject associatedObject)
        {
            m_AssociatedObject = associatedObject;
            ((INotifyCollectionChanged)this).CollectionChanged += OnCollectionChanged;
        }

        private void OnCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
                foreach (Behavior behavior in e.OldItems)
                    behavior.Detach();
            if (e.NewItems != null)
                foreach (Behavior behavior in e.NewItems)
                    behavior.Attach(m_AssociatedObject);
        }

        protected override Freezable CreateInstanceCore()
        {
            return new BehaviorCollection(m_AssociatedObject);
        }
    }
}
