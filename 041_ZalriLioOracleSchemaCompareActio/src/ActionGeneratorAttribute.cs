/*
 * Tags a class with the one difference type it handles, so the generator factory can pair that
 * type with the class by reflection.
 */
using System;

namespace ZalriLio.Oracle.SchemaCompare.Actions
{
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = false)]
    sealed class ActionGeneratorAttribute : Attribute
    {
        readonly Type m_DiffType;

        public ActionGeneratorAttribute(Type differenceType)
        {
            m_DiffType = differenceType;
        }

        public Type DifferenceType
        {
            get { return m_DiffType; }
        }
    }
}
