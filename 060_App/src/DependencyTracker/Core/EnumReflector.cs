/*
 * Wraps an object and caches its runtime type and instance fields. It exposes the number held in
 * the first field and enumerates the members of that type as EnumField objects. Refresh rebuilds
 * the cache whenever the target is replaced, and with a null target the type and fields are null.
 */
using System;
using System.Collections;
using System.Reflection;

namespace DependencyTracker.Core
{
    internal class EnumReflector : IEnumerable
    {
        private object target;
        private Type objectType;
        private FieldInfo[] fields;

        public EnumReflector()
        {
            target = null;
            Refresh();
        }

        public EnumReflector(object o)
        {
            target = o;
            Refresh();
        }

        public object Object
        {
            get => target;
            set
            {
                target = value;
                Refresh();
            }
        }

        public Type ObjectType
        {
            get => objectType;
            private set => objectType = value;
        }

        public FieldInfo[] Fields
        {
            get => fields;
            private set => fields = value;
        }

        public long Value
        {
            // For an enum target, the only instance field is the hidden value field, so Fields[0]
            // reaches it; that value is formatted as decimal digits and parsed to a long.
            get => Convert.ToInt64(Enum.Format(ObjectType, Fields[0].GetValue(target), "D"));
            // The long is first converted to the underlying type, so a value that does not fit,
            // such as 300 for a byte-based enum, makes Convert.ChangeType throw OverflowException.
            set => Fields[0].SetValue(target, Convert.ChangeType(value, Enum.GetUnderlyingType(ObjectType)));
        }

        public IEnumerator GetEnumerator()
        {
            return new EnumFieldEnumerator(this);
        }

        public void Refresh()
        {
            if (target == null)
            {
                ObjectType = null;
                Fields = null;
            }
            else
            {
                ObjectType = target.GetType();
                Fields = target.GetType().GetFields(BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Instance);
            }
        }
    }
}
