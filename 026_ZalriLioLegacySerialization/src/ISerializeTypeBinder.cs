using System;

namespace ZalriLio.Legacy.Serialization
{
    /// <summary>
    /// Maps saved names to types both ways, so ResolveName should accept what ResolveType produces.
    /// </summary>
    public interface ISerializeTypeBinder
    {
        void AddType(string name, Type type);
        Type ResolveName(string name);

        /// <summary>Creates the appropriate serialisation string to represent the given type</summary>
        /// <param name="type">Type to write out</param>
        /// <returns>Full type name to output</returns>
        string ResolveType(Type type);
    }
}
