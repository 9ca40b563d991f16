/*
 * Lists table dependencies for a database given by server name and database name.
 */
using System.Collections.Generic;

namespace ZalriLio.SQLDataGenerator.Engine.Generators
{
    public interface ITableDependencies
    {
        List<TableDependency> ListTableDependencies(string serverName, string database);
    }
}
