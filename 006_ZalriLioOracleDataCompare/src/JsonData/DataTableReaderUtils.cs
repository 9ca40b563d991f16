using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Text.Json.Serialization;

namespace ZalriLio.Oracle.DataCompare.JsonData
{
  /// <summary>
  /// Turns a JSON static data file ({"header": [...], "rows": [[...], ...]}, as the JSON data file
  /// saver writes it) into a data reader.
  /// </summary>
  public static class DataTableReaderUtils
  {
    /// <summary>
    /// A static data file: column names, then one array of text values (or null) per row.
    /// </summary>
    public sealed class Table
    {
      public static Table Empty => new Table { Headers = new List<string>(), Rows = new List<List<string>>() };

      [JsonPropertyName("header")]
      public List<string> Headers { get; set; }

      [JsonPropertyName("rows")]
      public List<List<string>> Rows { get; set; }
    }

    /// <summary>
    /// A reader over the file's columns and rows; a table without headers gives an empty reader
    /// with the requested columns. A JSON null is a missing value; a row shorter than the header
    /// leaves its last cells missing.
    /// </summary>
    public static DbDataReader CreateDataReaderFromTable(Table table, IEnumerable<string> columns)
    {
      var data = new DataTable();
      foreach (var name in table.Headers.Count > 0 ? table.Headers : columns.ToList())
        data.Columns.Add(name);
      foreach (var row in table.Rows)
        data.Rows.Add(row.Take(data.Columns.Count).Cast<object>().ToArray());
      return data.CreateDataReader();
    }
  }
}
