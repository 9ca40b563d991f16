using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.Serialization;

namespace ZalriLio.Shared.Utils.Collections
{
    /// <summary>
    /// A set of enum values, read and switched one value at a time through the indexer; a value
    /// not in the set reads as false. Serialized as a version number and, under SerializationName,
    /// the values; a subclass may write its own format under a higher version.
    /// </summary>
    [Serializable]
    public class EnumCollection<T> : IEnumerable<T>, ISerializable where T : struct
    {
        private readonly HashSet<T> m_Items = new HashSet<T>();

        public EnumCollection()
        {
        }

        protected virtual int Version
        {
            get { return 1; }
        }

        protected virtual string SerializationName
        {
            get { return "values"; }
        }

        protected virtual void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("version", Version);
            info.AddValue(SerializationName, m_Items.ToArray());
        }

        void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
        {
            GetObjectData(info, context);
        }

        /// <summary>
        /// Reads the values written in the version 1 format.
        /// </summary>
        protected void Deserialize(SerializationInfo info)
        {
            foreach (var item in (T[])info.GetValue(SerializationName, typeof(T[])))
            {
                m_Items.Add(item);
            }
        }

        public bool this[T item]
        {
            get { return m_Items.Contains(item); }
            set
            {
                if (value)
                {
                    m_Items.Add(item);
                }
                else
                {
                    m_Items.Remove(item);
                }
            }
        }

        public void Add(T item)
        {
            m_Items.Add(item);
        }

        public bool Contains(T item)
        {
            return m_Items.Contains(item);
        }

        /// <summary>
        /// The values in the set, in the enum's order.
        /// </summary>
        public IEnumerator<T> GetEnumerator()
        {
            return m_Items.OrderBy(item => item).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
