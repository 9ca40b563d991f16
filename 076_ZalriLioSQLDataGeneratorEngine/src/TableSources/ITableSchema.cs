/*
 * A data source's schema: a name plus columns keyed by name, with the dependency listing inherited
 * from ITableDependencies.
 */
using System.Collections.Generic;
using ZalriLio.SQLDataGenerator.Engine.Generators;

namespace ZalriLio.SQLDataGenerator.Engine.TableSources
{ 
    public interface ITableSchema : ITableDependencies
    {
        string Name { get; }

        IDictionary<string, IColumn> Columns { get; }
    }
}
