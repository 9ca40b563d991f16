/*
 * Settable static delegates that look up a snapshot file's database identifier and schema names.
 */
using System;
using ZalriLio.Oracle.Common;

namespace ZalriLio.Oracle.Compare.EngineController.Shared
{
    public static class DatabaseSnapshot
    {
        public static Func<string, IDatabaseIdentifier> GetDatabaseIdentifier;
        public static Func<string, string[]> GetSchemas;
    }
}
