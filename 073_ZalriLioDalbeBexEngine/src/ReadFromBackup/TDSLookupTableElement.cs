/*
 * Immutable value pairing an xtype with two TDS values; its fields are set only by the
 * constructor.
 */
using System.Data.SqlClient;
using Microsoft.Win32;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal struct TDSLookupTableElement
    {
        internal readonly int xtype;
        internal readonly int tds_when_zero;
        internal readonly int tds_when_one;
        /// <summary>
        /// The two TDS values come first and xtype comes last, unlike the field order.
        /// </summary>
        internal TDSLookupTableElement(
                    int tds_when_zero, int tds_when_one, int xtype)
        {
            this.xtype = xtype;
            this.tds_when_zero = tds_when_zero;
            this.tds_when_one = tds_when_one;
        }
    }
}
