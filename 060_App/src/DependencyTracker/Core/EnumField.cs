/*
 * Holds one enum member as found by EnumFieldEnumerator: its name, its boxed value, that value as
 * a long, and the member's field, so attributes declared on the member can be read.
 */
using System;
using System.Reflection;

namespace DependencyTracker.Core
{
    internal class EnumField
    {
        private readonly FieldInfo field;
        private readonly string key;
        private readonly long numericValue;
        private readonly object valueObject;

        public EnumField(EnumReflector e, string key, object value)
        {
            this.key = key;
            valueObject = value;
            // Format "D" gives the value as decimal digits whatever the underlying type; for
            // example, a member with value 3 gives "3" and then 3.
            numericValue = Convert.ToInt64(Enum.Format(e.ObjectType, value, "D"));
            // Key must name a member of ObjectType, since the member's field is found by that
            // name.
            field = e.ObjectType.GetField(key);
        }

        public string Key => key;

        public long Value => numericValue;

        public object ValueObject => valueObject;

        public Type ValueType => ValueObject.GetType();

        public object[] GetAttributes(Type attributeType, bool inherit)
        {
            return field.GetCustomAttributes(attributeType, inherit);
        }

        public object[] GetInheritedAttributes(Type attributeType)
        {
            return GetAttributes(attributeType, true);
        }
    }
}
