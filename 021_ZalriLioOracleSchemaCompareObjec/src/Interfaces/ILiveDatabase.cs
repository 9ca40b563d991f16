/*
 * Internal live-database contract that joins the schema-compare and Oracle database roles with
 * IDisposable and exposes two TextStore instances, TextStore and ViewTextStore; holders should
 * dispose it when done.
 */
using System;
using ZalriLio.Oracle.Common.ObjectModel;
using ZalriLio.Oracle.SchemaCompare.ObjectModel.DatabaseObjects.Functions;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Interfaces
{
    internal interface ILiveDatabase : ISchemaCompareDatabase, IOracleDatabase, IDisposable
    {
        TextStore TextStore { get; }
        TextStore ViewTextStore { get; }
    }
}
