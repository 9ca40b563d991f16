/*
 * Walks the members of the reflector's enum type and produces an EnumField for each in turn. It
 * starts before the first member, so MoveNext must be called before Current.
 */
using System;
using System.Collections;

namespace DependencyTracker.Core
{
    internal class EnumFieldEnumerator : IEnumerator
    {
        private readonly EnumReflector reflector;
        private int position;
        private string[] names;
        private Array values;

        public EnumFieldEnumerator(EnumReflector e)
        {
            reflector = e;
            ((IEnumerator)this).Reset();
        }

        void IEnumerator.Reset()
        {
            // Enum.GetNames and Enum.GetValues list the members in the same order, so position
            // picks a matching name and value from the two arrays.
            names = Enum.GetNames(reflector.ObjectType);
            values = Enum.GetValues(reflector.ObjectType);
            position = -1;
        }

        object IEnumerator.Current
        {
            get
            {
                if (position >= 0 && position < names.Length)
                    return new EnumField(reflector, names[position], values.GetValue(position));
                throw new InvalidOperationException();
            }
        }

        bool IEnumerator.MoveNext()
        {
            position++;
            if (position >= names.Length) return false;
            return true;
        }
    }
}
