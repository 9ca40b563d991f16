/*
 * An enumerable set of Dependency values that declares only Add and Contains, with no removal.
 */
using System.Collections.Generic;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces
{
    public interface IDependencies : IEnumerable<Dependency>
    {
        void Add(Dependency dependency);
        bool Contains(Dependency dependency);
    }
}
