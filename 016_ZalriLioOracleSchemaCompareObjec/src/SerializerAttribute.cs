/*
 * Marks a class as the serializer for SerializationType. SerializerFactory registers one instance
 * per attribute, and a type claimed by two classes makes its Dictionary.Add throw.
 */
using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    internal sealed class SerializerAttribute : Attribute
    {
        private readonly Type m_SerializationType;

        public SerializerAttribute(Type serializationType)
        {
            m_SerializationType = serializationType;
        }

        public Type SerializationType
        {
            get { return m_SerializationType; }
        }
    }
}
