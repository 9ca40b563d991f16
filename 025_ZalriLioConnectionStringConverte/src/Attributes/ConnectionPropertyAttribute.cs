// Written for this build: the attribute the JDBC MySQL model marks its properties with was not in
// the tree. It records the URL key a property stands for.
using System;

namespace ZalriLio.ConnectionStringConverter.Attributes;

[AttributeUsage(AttributeTargets.Property)]
public sealed class ConnectionPropertyAttribute : Attribute
{
    public ConnectionPropertyAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; }
}
