/*
 * Serves a table's rows from a JSON file at Schema/Data/Name.json under the scripts folder.
 * CreateDataReader finds that path through JsonPath and hands the opened file to
 * CreateDataReaderFromJson, which deserializes a DataTableReaderUtils.Table and builds a reader
 * over the requested columns. A missing file is not an error: it reports DataReaderType.None and
 * returns a reader over an empty table.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.IO;
using System.Text.Json;
using ZalriLio.Oracle.Common;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;
using ZalriLio.Oracle.DataCompare.Settings;

namespace ZalriLio.Oracle.DataCompare.JsonData
{
  public class JsonDataReaderFactory : IScriptsDataReaderFactory
  {
    private readonly DirectoryInfo m_Path;
    
    public JsonDataReaderFactory(DirectoryInfo path)
    {
      m_Path = path;
    }

    public string LastStatement
    {
      get { return null; }
    }

    public DbDataReader CreateDataReader(IHasConstraints table, IList<string> columns, out DataReaderType dataReaderType, IComparisonOptions settings, IList<string> indexColumns = null, IList<string> extraColumns = null, string whereClause = null)
    {
      if (table == null)
        throw new ArgumentNullException("table");

      if (columns == null)
        throw new ArgumentNullException("columns");

      var jsonPath = JsonPath(table);
      DbDataReader reader;
      if (File.Exists(jsonPath))
      {
        dataReaderType = DataReaderType.Json;
        // Deserialize reads the whole stream into a Table before the reader is built, so the file
        // can be closed as soon as that call returns.
        using (var stream = File.OpenRead(jsonPath))
        {
          reader = CreateDataReaderFromJson(stream, columns, jsonPath);
        }
      }
      else
      {
        dataReaderType = DataReaderType.None;
        return DataTableReaderUtils.CreateDataReaderFromTable(DataTableReaderUtils.Table.Empty, columns);
      }
      return reader;
    }

    internal string JsonPath(IHasConstraints table)
    {
      // For example, root C:\scripts, schema HR and table EMP give C:\scripts\HR\Data\EMP.json.
      return Path.Combine(m_Path.FullName, table.Schema, "Data", table.Name + ".json");
    }

    public static DbDataReader CreateDataReaderFromJson(Stream json, IEnumerable<string> columns, string pathForErrorMessages = null)
    {
      try
      {
        var tableData = JsonSerializer.Deserialize<DataTableReaderUtils.Table>(json, new JsonSerializerOptions { AllowTrailingCommas = true });
        // A file that parses but has no headers or rows raises InvalidDataException, which the
        // JsonException handler below does not catch.
        if (tableData == null || tableData.Headers == null || tableData.Rows == null)
          throw new InvalidDataException(pathForErrorMessages + " is not a valid static data file");
        return DataTableReaderUtils.CreateDataReaderFromTable(tableData, columns);
      }
      catch (JsonException ex)
      {
        throw new InvalidJsonDeserializationException(ex.Message);
      }
    }

    public void Dispose()
    {
    }
  }  
}
