using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace ZalriLio.SqlPrompt.Engine.Options
{
    /// <summary>
    /// Extended version of <see cref="PropertyChangedEventArgs"/> that supports
    /// passing all changed properties in a single event.
    /// </summary>
    public class PropertiesChangedEventArgs : EventArgs
    {
        private readonly ICollection<string> m_PropertyNames;

        /// <summary>
        /// Names of the properties that have changed.
        /// </summary>
        public ICollection<string> PropertyNames { get { return m_PropertyNames; } }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertiesChangedEventArgs"/> class.
        /// </summary>
        /// <param name="propertyNames">Names of the properties that have changed</param>
        public PropertiesChangedEventArgs(IEnumerable<string> propertyNames)
        {
            if (propertyNames == null)
                throw new ArgumentNullException("propertyNames");
            // Copied into a read-only list, so later changes to the source sequence do not show up
            // in the event.
            m_PropertyNames = new List<string>(propertyNames).AsReadOnly();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="PropertiesChangedEventArgs"/> class.
        /// </summary>
        /// <param name="properties"><see cref="PropertyChangedEventArgs"/> for all the
        /// properties that have changed.</param>
        public PropertiesChangedEventArgs(ICollection<PropertyChangedEventArgs> properties)
        {
            if (properties == null)
                throw new ArgumentNullException("properties");
            // Keeps one name per entry in the given order, duplicates included.
            var names = new List<string>(properties.Count);
            foreach (PropertyChangedEventArgs property in properties)
                names.Add(property.PropertyName);
            m_PropertyNames = names.AsReadOnly();
        }
    }
}
