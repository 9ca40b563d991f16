using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;

namespace ZalriLio.SQLDataGenerator.UI.Common
{
    /// <summary>
    /// An object whose properties are a list of PropertySpecs, for a PropertyGrid: the grid reads and
    /// writes them through the GetValue and SetValue events.
    /// </summary>
    public class PropertyBag : ICustomTypeDescriptor
    {
        public List<PropertySpec> Properties { get; } = new List<PropertySpec>();

        public event PropertySpecEventHandler GetValue;
        public event PropertySpecEventHandler SetValue;

        protected virtual void OnGetValue(PropertySpecEventArgs e)
        {
            GetValue?.Invoke(this, e);
        }

        protected virtual void OnSetValue(PropertySpecEventArgs e)
        {
            SetValue?.Invoke(this, e);
        }

        private class PropertySpecDescriptor : PropertyDescriptor
        {
            private readonly PropertyBag m_Bag;
            private readonly PropertySpec m_Item;

            public PropertySpecDescriptor(PropertySpec item, PropertyBag bag, Attribute[] attributes)
                : base(item.Name, attributes)
            {
                m_Bag = bag;
                m_Item = item;
            }

            public override Type ComponentType => m_Item.GetType();
            public override bool IsReadOnly => Attributes.Matches(ReadOnlyAttribute.Yes);
            public override Type PropertyType => Type.GetType(m_Item.TypeName);
            public override bool CanResetValue(object component) => false;
            public override void ResetValue(object component) { }
            public override bool ShouldSerializeValue(object component) => false;

            public override object GetValue(object component)
            {
                var e = new PropertySpecEventArgs(m_Item, null);
                m_Bag.OnGetValue(e);
                return e.Value;
            }

            public override void SetValue(object component, object value)
            {
                m_Bag.OnSetValue(new PropertySpecEventArgs(m_Item, value));
            }
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties(Attribute[] attributes)
        {
            var props = new List<PropertyDescriptor>();
            foreach (PropertySpec property in Properties)
            {
                var attrs = new List<Attribute>();
                if (property.Category != null)
                    attrs.Add(new CategoryAttribute(property.Category));
                if (property.Description != null)
                    attrs.Add(new DescriptionAttribute(property.Description));
                if (property.EditorTypeName != null)
                    attrs.Add(new EditorAttribute(property.EditorTypeName, typeof(UITypeEditor)));
                if (property.ConverterTypeName != null)
                    attrs.Add(new TypeConverterAttribute(property.ConverterTypeName));
                if (property.Attributes != null)
                    attrs.AddRange(property.Attributes);
                props.Add(new PropertySpecDescriptor(property, this, attrs.ToArray()));
            }
            return new PropertyDescriptorCollection(props.ToArray());
        }

        PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties() => ((ICustomTypeDescriptor) this).GetProperties(new Attribute[0]);
        AttributeCollection ICustomTypeDescriptor.GetAttributes() => TypeDescriptor.GetAttributes(this, true);
        string ICustomTypeDescriptor.GetClassName() => TypeDescriptor.GetClassName(this, true);
        string ICustomTypeDescriptor.GetComponentName() => TypeDescriptor.GetComponentName(this, true);
        TypeConverter ICustomTypeDescriptor.GetConverter() => TypeDescriptor.GetConverter(this, true);
        EventDescriptor ICustomTypeDescriptor.GetDefaultEvent() => TypeDescriptor.GetDefaultEvent(this, true);
        PropertyDescriptor ICustomTypeDescriptor.GetDefaultProperty() => null;
        object ICustomTypeDescriptor.GetEditor(Type editorBaseType) => TypeDescriptor.GetEditor(this, editorBaseType, true);
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents() => TypeDescriptor.GetEvents(this, true);
        EventDescriptorCollection ICustomTypeDescriptor.GetEvents(Attribute[] attributes) => TypeDescriptor.GetEvents(this, attributes, true);
        object ICustomTypeDescriptor.GetPropertyOwner(PropertyDescriptor pd) => this;
    }
}
