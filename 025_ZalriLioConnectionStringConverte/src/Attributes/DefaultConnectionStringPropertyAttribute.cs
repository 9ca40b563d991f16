// Written for this build: the attribute the JDBC MySQL model marks its host part with was not in
// the tree. It records whether the property is part of the URL's default (non-keyed) section.
using System;

namespace ZalriLio.ConnectionStringConverter.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public sealed class DefaultConnectionStringPropertyAttribute : Attribute
{
    public DefaultConnectionStringPropertyAttribute(bool isDefaultProperty)
    {
        IsDefaultProperty = isDefaultProperty;
    }

    public bool IsDefaultProperty { get; }
}
