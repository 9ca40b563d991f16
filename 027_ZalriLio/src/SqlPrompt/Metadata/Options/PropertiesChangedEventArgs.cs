/*
 * Event data listing the names of changed settings, built either from plain names or from
 * PropertyChangedEventArgs items. Both constructors copy the names into a read-only list.
 */
using System;
using System.Collections.Generic;

namespace ZalriLio.SqlPrompt.Metadata.Options
{
    /// <summary>
    /// Contains details about which SQL Prompt properties that have changed.
    /// </summary>
    public class PropertiesChangedEventArgs : EventArgs
    {
        private readonly ICollection<string> m_PropertyNames;
        public ICollection<string> PropertyNames
        {
            get { return m_PropertyNames; }
        }

        public PropertiesChangedEventArgs(IEnumerable<string> propertyNames)
        {
            if (propertyNames == null)
            {
                throw new ArgumentNullException("propertyNames");
            }

            // Because of the copy, later changes to the caller's sequence do not show here.
            // AsReadOnly makes Add or Remove on PropertyNames throw NotSupportedException.
            m_PropertyNames = new List<string>(propertyNames).AsReadOnly();
        }

        public PropertiesChangedEventArgs(ICollection<System.ComponentModel.PropertyChangedEventArgs> properties)
        {
            if (properties == null)
            {
                throw new ArgumentNullException("properties");
            }

            var propertyNames = new List<string>(properties.Count);
            foreach (var property in properties)
            {
                // Names are taken in order, with duplicates and null names kept as they are.
                propertyNames.Add(property.PropertyName);
            }
            m_PropertyNames = propertyNames.AsReadOnly();
        }
    }
}
