using System;

namespace ZalriLio.Profiler.Util
{
    /// <summary>
    /// Represents a container for attaching named properties and events. A base-class for controls, etc that need this
    /// function without the overhead of redundant code.
    /// </summary>
    public abstract class PropertyContainer
    {
        /// <summary>
        /// The event that is triggered when a property changes values.
        /// </summary>
        public event EventHandler<FitPropertyChangeEventArgs> PropertyChanged
        {
            // Handlers are kept in the shared EventHandlerSet under s_PropertyChanged rather than
            // in a delegate field. That saves a field per event in every derived instance.
            add { m_EventHandlers.AddHandler(s_PropertyChanged, value); }
            remove { m_EventHandlers.RemoveHandler(s_PropertyChanged, value); }
        }

        /// <summary>
        /// Notifies potential listeners that a property has been changed, should only be called by inheriting classes.
        /// </summary>
		/// <param name="name">The name of the property.</param>
		/// <param name="oldValue">The old value of the property.</param>
		/// <param name="newValue">The new value of the property.</param>
        protected virtual void OnPropertyChanged(string name, object oldValue, object newValue) 
        {
			// Raised with the firing instance as sender. Whether the old and new values differ is
			// left for the caller to check.
			m_EventHandlers.Fire(s_PropertyChanged, this, new FitPropertyChangeEventArgs(name, oldValue, newValue));
        }

        /// <summary>
        /// A lock that should be used by any derived class, for thread safety.
        /// </summary>
        protected readonly object m_Lock = new object();

        /// <summary>
        /// The container of all event handlers, this saves us having to create an instance variable for every event,
        /// possibly wasting a lot of memory. 
        /// </summary>
        protected readonly EventHandlerSet m_EventHandlers = 
            EventHandlerSet.Synchronized(new EventHandlerSet());

        #region Event Argument Names
        /// <summary>
        /// Internal reference used to name the PropertyChanged event in the Events object.
        /// </summary>
        protected static readonly object s_PropertyChanged = new object();
        #endregion
    }
}
