using System;

namespace ZalriLio.SQLDataGenerator.UI.Common
{
    /// <summary>
    /// The property a bag is asked for, and its value: set by a GetValue handler, read by a SetValue one.
    /// </summary>
    public class PropertySpecEventArgs : EventArgs
    {
        public PropertySpecEventArgs(PropertySpec property, object value)
        {
            Property = property;
            Value = value;
        }

        public PropertySpec Property { get; }
        public object Value { get; set; }
    }
}
