using System;
using System.ComponentModel;

namespace ZalriLio.SQL.Shared
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface ISerializeTypeBinder
    {
        /// <summary>
        /// Maps a 'type name' to a .NET System.Type
        /// </summary>
        bool AddType(string name, Type type);

        Type ResolveName(string name);

        string ResolveType(Type type);
    }
}
