/*
 * Marks a class as a deserializer for objects of SerializationType read under a parent of
 * ParentType. AllowMultiple lets one class register for several pairs, and SerializerFactory keys
 * each registration by its (type, parent) pair.
 */
using System;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Serializer
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    internal sealed class DeserializerAttribute : Attribute
    {
        private readonly Type m_SerializationType;
        private readonly Type m_ParentType;

        public DeserializerAttribute(Type serializationType,Type parentType)
        {
            m_SerializationType = serializationType;
            m_ParentType = parentType;
        }

        public Type SerializationType
        {
            get { return m_SerializationType; }
        }

        public Type ParentType
        {
            get { return m_ParentType; }
        }
    }
}
