/*
 * Engine exception whose only constructor sets a fixed message saying SQL Data Warehouse is not
 * supported.
 */
using System;

namespace ZalriLio.DalbeBex.Engine
{
    [Serializable]
    public class UnsupportedDataWarehouseException : DalbeBexException
    {
        public UnsupportedDataWarehouseException()
            : base("SQL Data Warehouse is not currently supported")
        {
        }
    }
}
