/*
 * Placeholder ISCSimplePopulator whose TableDefinition and Sql both throw NotSupportedException,
 * so any attempt to read either fails at once.
 */
using System;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    internal class SCUnsupportedFeatureSimplePopulator:ISCSimplePopulator
    {
        public TableDefinition TableDefinition
        {
            get { throw new NotSupportedException(); }
        }
        public string Sql
        {
            get { throw new NotSupportedException(); }
        }
    }
}
