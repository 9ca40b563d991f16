// Written for this build: the attribute the Oracle models mark their enum members with was not in
// the tree. It records the spellings a member takes in a connection string, the first one written.
using System;

namespace ZalriLio.ConnectionStringConverter.TestApi;

[AttributeUsage(AttributeTargets.Field)]
public sealed class ConnectionStringValueAttribute : Attribute
{
    public ConnectionStringValueAttribute(params string[] values)
    {
        Values = values;
    }

    public string[] Values { get; }
}
