/*
 * Writes table comparison results to a folder as CSV files. ExportResults checks or creates the
 * folder, records the force flag and then calls ExportSummaryFile. That method writes "Results
 * Summary.csv", with one row per table that passes ShouldExportTable and count columns chosen by
 * the SessionSettings flags. It then writes per-table files for each enabled category whose count
 * is above zero. The force flag is shared state: it lets a missing folder be created and existing
 * files be overwritten, and it is only set by ExportResults.
 */
using System;
using System.IO;
using System.Resources;
using System.Security;
using ZalriLio.SQLDataCompare.Engine;
using ZalriLio.Util;

namespace ZalriLio.SQLDataCompare.Export
{
    /// <summary>
    /// Read by ShouldExportTable to decide which tables appear in the summary and get their own
    /// files.
    /// </summary>
    public enum IdenticalTablesExport
    {
        Export, DoNotExport, ExportIfSelected
    }

	public class ResultsExporter
	{
		private static readonly ResourceManager pResources = new ResourceManager("ZalriLio.SQLDataCompare.CommandLine.ResultsExporter", System.Reflection.Assembly.GetAssembly(typeof(ResultsExporter)));

        private SessionSettings pSettings;
        private TableDifferences pDifferences;
	    private IdenticalTablesExport pBehaviour;
        /// <summary>
        /// Set on each ExportResults call; ExportSummaryFile relies on it being set first.
        /// </summary>
        private bool pForce;

        public ResultsExporter(SessionSettings settings, TableDifferences differences, IdenticalTablesExport behaviour)
        {
            pSettings = settings;
            pDifferences = differences;
	        pBehaviour = behaviour;
        }

        public void ExportResults(string folderPath, bool force)
        {
            // A null, empty or blank path is refused before any file system access.
            if (StringUtils.IsBlankOrNull(folderPath))
            {
                throw new ExportException(pResources.GetString("ERR_EMPTYPATH"));
            }
            pForce = force;
            // A missing folder is created only when force is set. Otherwise export stops with
            // ERR_NOSUCHDIRECTORY, and each creation failure maps to its own resource message.
            if (!Directory.Exists(folderPath))
            {
                if (pForce)
                {
                    try
                    {
                        Directory.CreateDirectory(folderPath);
                    }
                    catch (UnauthorizedAccessException ex)
                    {
                        throw new ExportException(string.Format(pResources.GetString("ERR_ACCESSDENIED"), folderPath, ex.Message), ex);
                    }
                    catch(IOException ex)
                    {
                        throw new ExportException(string.Format(pResources.GetString("ERR_IOCREATEDIR"), folderPath, ex.Message), ex);
                    }
                    catch(SecurityException ex)
                    {
                        throw new ExportException(string.Format(pResources.GetString("ERR_SECURITYCREATEDIR"), folderPath, ex), ex);
                    }
                }
                else
                {
                    throw new ExportException(string.Format(pResources.GetString("ERR_NOSUCHDIRECTORY"), folderPath));                    
                }
            }

            // Access and I/O errors raised while writing any CSV file are wrapped in an
            // ExportException that names the folder.
            try
            {
                ExportSummaryFile(folderPath);
            }
            catch (UnauthorizedAccessException ex)
            {
                throw new ExportException(string.Format(pResources.GetString("ERR_ACCESSDENIED"), folderPath, ex.Message), ex);
            }
            catch (IOException ex)
            {
                throw new ExportException(string.Format(pResources.GetString("ERR_EXPORTIO"), folderPath, ex.Message), ex);
            }
        }

	    private bool ExportIdenticalTables(TableDifference tableDifference)
	    {
	        // True when no rows are different, missing or additional; for example 0+0+0 gives
	        // true. SameCount is not considered.
	        return tableDifference.DifferentCount + tableDifference.In1Count + tableDifference.In2Count == 0;
	    }

	    private bool ShouldExportTable(TableDifference tableDifference)
	    {
	       switch (pBehaviour)
	       {
                case IdenticalTablesExport.Export:
                    // As written, this reduces to "no differences, or selected". A table with no
                    // differences is exported even when unselected, while a differing table needs
                    // Selected.
                    return ExportIdenticalTables(tableDifference) || !ExportIdenticalTables(tableDifference) && tableDifference.Selected;
                case IdenticalTablesExport.DoNotExport:
                    // Only tables with differences that are also selected pass.
                    return !ExportIdenticalTables(tableDifference) && tableDifference.Selected;
                case IdenticalTablesExport.ExportIfSelected:
                    // Selection alone decides, whatever the counts.
                    return tableDifference.Selected;
                default:
                    // Any value outside the three members throws.
                    throw new System.SystemException();
	       }
	    }
        private void ExportSummaryFile(string folderPath)
        {
            string summaryPath = System.IO.Path.Combine(folderPath, "Results Summary.csv");
            // An existing summary stops the export before anything is written unless force is set.
            // With force, the new StreamWriter replaces its contents.
            if (File.Exists(summaryPath))
            {
                if (!pForce)
                {
                    throw new ExportException(string.Format(pResources.GetString("ERR_FILEALREADYEXISTS"), folderPath, summaryPath));
                }
            }

            StreamWriter w = new StreamWriter(summaryPath);
            // These flags set both the summary's columns and which per-table category files are
            // written below, so the two stay consistent.
            bool showSame = false, showDiff = false, showIn1 = false, showIn2 = false;
            try
            {
                w.Write("Object Name");
                // Each category flag is tested by a bitwise AND with SessionSettings. The columns
                // always come in the order Identical, Different, Missing, Additional.
                if ((pSettings & SessionSettings.Identical) > 0)
                {
                    w.Write(",Identical");
                    showSame = true;
                }
                if ((pSettings & SessionSettings.Different) > 0)
                {
                    w.Write(",Different");
                    showDiff = true;
                }
                if ((pSettings & SessionSettings.Missing) > 0)
                {
                    w.Write(",Missing");
                    showIn1 = true;
                }
                if ((pSettings & SessionSettings.Additional) > 0)
                {
                    w.Write(",Additional");
                    showIn2 = true;
                }
                w.WriteLine();

                foreach (TableDifference tableDifference in pDifferences)
                {
                    if (ShouldExportTable(tableDifference)) 
                    {
                        string tableName = tableDifference.Name;
                        // Quotes inside the name are doubled and the whole name is quoted, so a"b
                        // becomes "a""b". Counts are written unquoted.
                        tableName = tableName.Replace("\"", "\"\"");
                        w.Write("\"{0}\"",tableName);
                        if (showSame)
                        {
                            w.Write(",{0}", tableDifference.SameCount);
                        }
                        if (showDiff)
                        {
                            w.Write(",{0}", tableDifference.DifferentCount);
                        }
                        if (showIn1)
                        {
                            w.Write(",{0}", tableDifference.In1Count);
                        }
                        if (showIn2)
                        {
                            w.Write(",{0}", tableDifference.In2Count);
                        }
                        w.WriteLine();                        
                    }
                }
                w.Flush();
            }
            finally
            {
                // Close errors are swallowed so they cannot replace an exception already thrown
                // from the try block.
                try
                {
                    w.Close();
                }
                catch
                {
                }
            }

            // Export the rest of the csv files
            foreach (TableDifference tableDifference in pDifferences)
            {
                if (ShouldExportTable(tableDifference)) 
                {
                    // Square brackets are stripped for the file name, so "[dbo].[Orders]" gives
                    // files such as "dbo.Orders Identical.csv".
                    string fileName = tableDifference.Name.Replace("[", "");
                    fileName = fileName.Replace("]", "");
                    // A category file is written only when its column is enabled and the table has
                    // at least one such row.
                    if (showSame && tableDifference.SameCount > 0)
                    {
                        summaryPath = System.IO.Path.Combine(folderPath, fileName + " Identical.csv");
                        // The same overwrite rule as the summary applies to each file. A refusal
                        // here leaves the files already written in place.
                        if (File.Exists(summaryPath))
                        {
                            if (!pForce)
                            {
                                throw new ExportException(string.Format(pResources.GetString("ERR_FILEALREADYEXISTS"), folderPath, summaryPath));
                            }
                        }
                        StreamWriter iw = new StreamWriter(summaryPath);
                        try
                        {
                            WriteHeaderPart(iw, tableDifference.IdenticalRecords.Fields);
                            WriteDataPart(iw, tableDifference.IdenticalRecords);
                            iw.Flush();
                        }
                        finally
                        {
                            try
                            {
                                iw.Close();
                            }
                            catch
                            {
                            }
                        }
                    }
                    if (showDiff && tableDifference.DifferentCount > 0)
                    {
                        summaryPath = System.IO.Path.Combine(folderPath, fileName + " Different.csv");
                        if (File.Exists(summaryPath))
                        {
                            if (!pForce)
                            {
                                throw new ExportException(string.Format(pResources.GetString("ERR_FILEALREADYEXISTS"), folderPath, summaryPath));
                            }
                        }
                        StreamWriter diffWriter = new StreamWriter(summaryPath);
                        try
                        {
                            WriteHeaderPart(diffWriter, tableDifference.DifferentRecords.Fields);
                            WriteDataPart(diffWriter, tableDifference.DifferentRecords);
                            diffWriter.Flush();
                        }
                        finally
                        {
                            try
                            {
                                diffWriter.Close();
                            }
                            catch
                            {
                            }
                        }
                    }
                    if (showIn1 && tableDifference.In1Count > 0)
                    {
                        // The Missing file takes its rows from In1Records, matching the In1Count
                        // column.
                        summaryPath = System.IO.Path.Combine(folderPath, fileName + " Missing.csv");
                        if (File.Exists(summaryPath))
                        {
                            if (!pForce)
                            {
                                throw new ExportException(string.Format(pResources.GetString("ERR_FILEALREADYEXISTS"), folderPath, summaryPath));
                            }
                        }
                        StreamWriter i1w = new StreamWriter(summaryPath);
                        try
                        {
                            WriteHeaderPart(i1w, tableDifference.In1Records.Fields);
                            WriteDataPart(i1w, tableDifference.In1Records);
                            i1w.Flush();
                        }
                        finally
                        {
                            try
                            {
                                i1w.Close();
                            }
                            catch
                            {
                            }
                        }
                    }
                    if (showIn2 && tableDifference.In2Count > 0)
                    {
                        // The Additional file takes its rows from In2Records, matching the
                        // In2Count column.
                        summaryPath = System.IO.Path.Combine(folderPath, fileName + " Additional.csv");
                        if (File.Exists(summaryPath))
                        {
                            if (!pForce)
                            {
                                throw new ExportException(string.Format(pResources.GetString("ERR_FILEALREADYEXISTS"), folderPath, summaryPath));
                            }
                        }
                        StreamWriter i2w = new StreamWriter(summaryPath);
                        try
                        {
                            WriteHeaderPart(i2w, tableDifference.In2Records.Fields);
                            WriteDataPart(i2w, tableDifference.In2Records);
                            i2w.Flush();
                        }
                        finally
                        {
                            try
                            {
                                i2w.Close();
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }

        private void WriteHeaderPart(StreamWriter writer, SmallFields fields)
        {
            // Every field name is quoted with inner quotes doubled, and commas go only between
            // names. Zero fields produce just an empty line.
            for (int i = 0; i < fields.Count; i++)
            {
                string fieldName = fields[i].Name;
                fieldName = fieldName.Replace("\"", "\"\"");
                writer.Write("\"{0}\"",fieldName);
                if (i != fields.Count - 1)
                {
                    writer.Write(",");
                }
            }
            writer.WriteLine();
        }

        private void WriteDataPart(StreamWriter writer, ResultsStore results)
        {
            // Rows are read by index from 0 to RowCount-1. Each value goes through ValueAsString
            // and is then wrapped in quotes.
            for (int rowno = 0; rowno < results.RowCount; rowno++ )
            {
                Row row = results.GetRow(rowno);
                object[] values = row.Values;
                for(int i=0;i<values.Length;i++)
                {
                    string value = ValueAsString(values[i]);
                    writer.Write("\"{0}\"", value);
                    if (i != values.Length - 1)
                    {
                        writer.Write(",");
                    }
                }
                writer.WriteLine();
            }
        }

        private string ValueAsString(object value)
        {
            // Null becomes an empty string, so the cell is written as "".
            if (value == null)
            {
                return "";
            }
            // Types are compared exactly with GetType(), so only values of exactly DateTime,
            // String or Blob take these branches. DateTime uses its default ToString, which
            // follows the current culture.
            if (value.GetType() == typeof(DateTime))
            {
                return ((DateTime)value).ToString();
            }
            if (value.GetType() == typeof(String))
            {
                // CRLF is reduced to LF before quotes are doubled, so say "hi" becomes say ""hi""
                // inside the surrounding quotes.
                string v = ((string)value).Replace("\r\n", "\n");
                v = v.Replace("\"", "\"\"");
                return v;
            }
            if (value.GetType() == typeof(Blob))
            {
                // Binary values are replaced by a fixed placeholder instead of their contents.
                return "<Binary Data...>";
            }
            // Values of any other type are written with ToString as they are, without quote
            // doubling.
            return value.ToString();            
        }
	}
}
