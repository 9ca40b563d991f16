/*
 * PL/SQL variable described by its type text and name.
 */
using System;

namespace ZalriLio.Oracle.DataCompare.Synchronization.Oracle
{
    interface IPlSqlVariable
    {
        string Type { get; }
        string Name { get; }
    }
}
