// Stands in for System.Windows.Interactivity's Behavior and Behavior<T> (Blend behaviours library,
// not served here): a behaviour is attached to one element at a time; attaching and detaching set
// AssociatedObject, which raises the Freezable's OnChanged, then call OnAttached / OnDetaching.
using System;
using System.Windows.Media.Animation;

namespace System.Windows.Interactivity
{
    public abstract class Behavior : Animatable
    {
        private DependencyObject m_AssociatedObject;
        private readonly Type m_AssociatedType;

        internal Behavior(Type associatedType)
        {
            m_AssociatedType = associatedType;
        }

        protected DependencyObject AssociatedObject
        {
            get
            {
                ReadPreamble();
                return m_AssociatedObject;
            }
        }

        public void Attach(DependencyObject dependencyObject)
        {
            if (dependencyObject == m_AssociatedObject)
                return;
            if (m_AssociatedObject != null)
                throw new InvalidOperationException("A behaviour can be attached to one object only.");
            if (dependencyObject != null && !m_AssociatedType.IsInstanceOfType(dependencyObject))
                throw new InvalidOperationException("A " + GetType().Name + " can't be attached to a " + dependencyObject.GetType().Name + ".");
            SetAssociatedObject(dependencyObject);
            OnAttached();
        }

        public void Detach()
        {
            OnDetaching();
            SetAssociatedObject(null);
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }

        private void SetAssociatedObject(DependencyObject value)
        {
            WritePreamble();
            m_AssociatedObject = value;
            WritePostscript();
        }

        protected override Freezable CreateInstanceCore()
        {
            return (Freezable)Activator.CreateInstance(GetType());
        }
    }

    public abstract class Behavior<T> : Behavior where T : DependencyObject
    {
        protected Behavior()
            : base(typeof(T))
        {
        }

        protected new T AssociatedObject
        {
            get { return (T)base.AssociatedObject; }
        }
    }
}
