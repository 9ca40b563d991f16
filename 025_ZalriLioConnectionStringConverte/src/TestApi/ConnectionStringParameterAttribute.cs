// Written for this build: the attribute the Oracle models mark their properties with was not in
// the tree. It records the connection-string key a property stands for.
using System;

namespace ZalriLio.ConnectionStringConverter.TestApi;

[AttributeUsage(AttributeTargets.Property)]
public sealed class ConnectionStringParameterAttribute : Attribute
{
    public ConnectionStringParameterAttribute(string name)
    {
        Name = name;
    }

    public string Name { get; }
}
