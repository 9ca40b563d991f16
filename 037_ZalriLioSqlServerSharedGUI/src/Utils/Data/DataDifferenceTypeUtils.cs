/*
 * Adds an extension method on DataDifferenceType that returns true for exactly two values,
 * DataDifferent and DataIdentical, and false for every other value.
 */
using ZalriLio.Compare.CommonUI.Shared.Model.Data;

namespace ZalriLio.SqlServer.SharedGUI.Utils.Data
{
    static class DataDifferenceTypeUtils
    {
        public static bool DataDifferenceTypeHasData(this DataDifferenceType dataDifferenceType)
        {
            return dataDifferenceType == DataDifferenceType.DataDifferent || dataDifferenceType == DataDifferenceType.DataIdentical;
            
        }
    }
}
