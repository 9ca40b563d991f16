/*
 * Gives behaviours a setup and cleanup pair that follows the attached element's lifetime.
 * Attaching hooks Loaded and Unloaded and runs setup at once. Unloaded runs cleanup, a later
 * Loaded runs setup again, and detaching unhooks both events and cleans up. Two flags stop hooking
 * and setup from running twice.
 */
using System;
using System.Windows;
using System.Windows.Interactivity;

namespace ZalriLio.Honeycomb.Wpf.Behaviours
{
    public abstract class BehaviorBase<T> : Behavior<T> where T : FrameworkElement
    {
        protected virtual void OnSetup()
        {
        }

        protected virtual void OnCleanup()
        {
        }

        /// <summary>
        /// Runs on both attach and detach, and a null AssociatedObject marks detaching.
        /// </summary>
        protected override void OnChanged()
        {
            T value = AssociatedObject;
            if (value != null)
                HookupBehavior(value);
            else
                UnHookupBehavior();
        }

        private void OnTarget_Loaded(object sender, RoutedEventArgs e)
        {
            SetupBehavior();
        }

        private void OnTarget_Unloaded(object sender, RoutedEventArgs e)
        {
            CleanupBehavior();
        }

        private void HookupBehavior(T target)
        {
            if (m_IsHookedUp)
                return;

            // The weak reference keeps a route to the element for unhooking without keeping the
            // element alive.
            m_WeakTarget = new WeakReference(target);
            m_IsHookedUp = true;

            target.Unloaded += OnTarget_Unloaded;
            target.Loaded += OnTarget_Loaded;

            SetupBehavior();
        }

        private void UnHookupBehavior()
        {
            if (!m_IsHookedUp)
                return;

            m_IsHookedUp = false;
            // AssociatedObject may already be null when detaching, so the weak reference supplies
            // the element. If it has been collected, unhooking is skipped.
            var target = AssociatedObject ?? (T)m_WeakTarget.Target;
            if (target != null)
            {
                target.Unloaded -= OnTarget_Unloaded;
                target.Loaded -= OnTarget_Loaded;
            }

            CleanupBehavior();
        }

        private void SetupBehavior()
        {
            // Because of this flag, a Loaded event that arrives right after hookup runs OnSetup
            // only once before the next cleanup.
            if (m_IsSetup)
                return;

            m_IsSetup = true;

            OnSetup();
        }

        private void CleanupBehavior()
        {
            if (!m_IsSetup)
                return;

            m_IsSetup = false;

            OnCleanup();
        }

        bool m_IsSetup;
        bool m_IsHookedUp;

        WeakReference m_WeakTarget;
    }

}
