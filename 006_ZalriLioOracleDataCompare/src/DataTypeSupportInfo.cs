/*
 * Static checks on Oracle column types: whether a column can be compared at all, and whether its
 * type may serve as a comparison key.
 */
using ZalriLio.Oracle.Common.Datatypes;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.DataCompare
{
  public static class DataTypeSupportInfo
  {
    public static bool IsSupportedDatatype(IColumn col)
    {
      // A null datatype, an Unknown type or LongRaw cannot be compared at all.
      if (col.Datatype == null || col.Datatype.OracleType == OracleType.Other ||
          col.Datatype.OracleType == OracleType.LongRaw)
        return false;
      return true;
    }

    public static bool CanBeMapped(string typeA, string typeB)
    {
      throw new System.NotImplementedException("DataTypeSupportInfo.CanBeMapped");
    }

    /// <summary>
    /// Returns false for the Blob, Clob, Long, NClob, BFile, Raw and XmlType cases; every other
    /// type, Other and LongRaw included, returns true.
    /// </summary>
    public static bool DatatypeCanBeAComparisonKey(OracleType type)
    {
      switch (type)
      {
        case OracleType.Blob:
        case OracleType.Clob:
        case OracleType.Long:
        case OracleType.NClob:
        case OracleType.BFile:
        case OracleType.Raw:
        case OracleType.XmlType:
          return false;
      }
      return true;
    }
  }
}
