using System;
using System.Collections.Generic;
using System.Linq;

namespace ZalriLio.DalbeBex.Engine
{
    public interface IMetadata
    {
        void AddMetadata<T>(T value);
        T GetMetadata<T>();
        IMetadata Clone();
    }

    /// <summary>
    /// Provides storage for arbitrary information, indexed by Type. 
    /// IMetadata subscribes to the common behaviour of Dictionary where
    /// missing keys return the default value of it's Value type.
    /// </summary>
    internal class Metadata : IMetadata
    {
        private readonly Dictionary<Type, object> m_Metadata;

        public Metadata()
        {
            m_Metadata = new Dictionary<Type, object>();
        }

        private Metadata(Dictionary<Type, object> metadata)
        {
            m_Metadata = metadata;
        }

        public void AddMetadata<T>(T value)
        {
            // Keyed by the static type T, so a value added as a base type must be read back with
            // that same type, and adding twice replaces it.
            m_Metadata[typeof(T)] = value;
        }

        public T GetMetadata<T>()
        {
            object value;

            if (m_Metadata.TryGetValue(typeof(T), out value))
            {
                return (T)value;
            }

            // A missing type gives default(T), such as null or zero, rather than an exception.
            return default(T);
        }

        public IMetadata Clone()
        {
            // Copies the entries into a new dictionary so adds on the clone do not affect the
            // original; the values themselves are shared.
            var clone = m_Metadata.Keys.ToDictionary(key => key, key => m_Metadata[key]);
            return new Metadata(clone);
        }
    }
}
