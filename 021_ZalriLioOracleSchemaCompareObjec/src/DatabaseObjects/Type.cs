/*
 * Represents a type as a PL/SQL object with a body, adding nothing to PLSQLObjectWithBody beyond
 * its constructor.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects
{
    internal sealed class Type : PLSQLObjectWithBody, IType
    {
        internal Type(string schema, string name, ILiveDatabase database)
            : base(schema, name, database)
        {
        }
    }
}
