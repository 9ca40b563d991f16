/*
 * Writes comparison results as delimited text files. Export checks or creates the output folder,
 * writes a summary file with one line per table difference, then writes one file per table whose
 * results store has rows of an included type. Callers set the folder, table list, filter flags,
 * overwrite permission and encoding through the Set methods before calling Export. Every field is
 * wrapped in double quotes and separated by the current culture's list separator. CancelOperation
 * sets a flag that the writing methods check between tables and before each block of rows. Any
 * exception makes Export delete the files it has recorded and then rethrow.
 */
using System;
using System.IO;
using System.Collections;
using ZalriLio.Shared.Utils;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLDataCompare.Common;
using ZalriLio.SQLDataCompare.Engine;
using ZalriLio.SQLDataCompare.Engine.ResultsStore;

/// <summary>
/// Exports comparison results to delimited files readable by spreadsheets.
/// </summary>
internal class CsvExporter : ICancellable
{
    /// <summary>
    /// Backing store for the Status property of ICancellable; nothing in this class raises it.
    /// </summary>
    private StatusEventHandler m_StatusEvent;

    /// <summary>
    /// Set by CancelOperation and read by WriteDifferencesCSV, WriteRows and WriteHeader. Export's
    /// failure path resets it to false so the next export does not stop at once.
    /// </summary>
    private bool m_Cancel;
    /// <summary>
    /// Must be set through SetOutputFolder before Export, because Export reads its Length first. An
    /// empty value raises ArgumentException.
    /// </summary>
    private string m_DestinationDirectory;
    /// <summary>
    /// When true, Export may create a missing output folder and replace existing files. When false,
    /// either case raises ComparisonException.
    /// </summary>
    private bool m_AllowOverwrite;
    private ControllerBase m_EngineController;
    /// <summary>
    /// Each element is cast to TableDifference. Every element gets a summary line, but only
    /// elements with a non-null ResultsStore get a per-table file.
    /// </summary>
    private ArrayList m_TableDifferences = new ArrayList();
    /// <summary>
    /// By default all four row categories are included, so the summary has every count column.
    /// </summary>
    private SessionSettings m_SessionSettings = SessionSettings.IncludeIdenticalRecords | SessionSettings.IncludeDifferentRecords | SessionSettings.IncludeRecordsInOne | SessionSettings.IncludeRecordsInTwo;
    /// <summary>
    /// UTF-8 with no byte order mark. The second argument makes the encoder throw on characters it
    /// cannot encode instead of substituting them.
    /// </summary>
    private System.Text.Encoding m_Encoding = new System.Text.UTF8Encoding(false, true);

    // Use the list separator defined in Regional Settings
    static string eolDelimiter = System.Globalization.CultureInfo.CurrentCulture.TextInfo.ListSeparator;

    /// <summary>
    /// Constructor requires the controller of the comparison
    /// </summary>
    public CsvExporter(ControllerBase engineController)
    {
        m_EngineController = engineController;
    }

    public ControllerBase EngineController
    {
        get { return m_EngineController; }
    }

    public string OutputFolder
    {
        get { return m_DestinationDirectory; }
    }

    public void SetOutputFolder(string value)
    {
        m_DestinationDirectory = value;
    }

    public ArrayList TableDifferences
    {
        get { return m_TableDifferences; }
    }

    /// <summary>
    /// The list is replaced by reference, so later changes to the caller's list are seen by Export.
    /// </summary>
    public void SetTableDifferences(ArrayList value)
    {
        m_TableDifferences = value;
    }

    public bool AllowOverwrite
    {
        get { return m_AllowOverwrite; }
    }

    public void SetAllowOverwrite(bool value)
    {
        m_AllowOverwrite = value;
    }

    /// <summary>
    /// The filter settings to be used when exporting
    /// </summary>
    public SessionSettings SessionSettings
    {
        get { return m_SessionSettings; }
    }

    public void SetSessionSettings(SessionSettings value)
    {
        m_SessionSettings = value;
    }

    /// <summary>
    /// Replaces the default UTF-8 encoding for both the summary file and the per-table files.
    /// </summary>
    public void SetFileEncoding(System.Text.Encoding value)
    {
        m_Encoding = value;
    }

    #region Export processes

    /// <summary>
    /// This exports results to files on disk
    /// </summary>
    public virtual void Export()
    {
        // The tracker has one unit per table plus one for the summary. For example, 5 tables give
        // an upper limit of 6. Tables without a results store never increment, so the bar can
        // finish short of 100%.
        ProgressPercentageTracker percentageTracker = new ProgressPercentageTracker(this);
        percentageTracker.LowerLimit = 0;

        // one work unit per table, plus one for the summary file
        percentageTracker.UpperLimit = this.TableDifferences.Count + 1;

        percentageTracker.Message = Controller.ExportingMessage;

        // These folder checks run before any file is opened, so a failure here leaves nothing
        // behind to delete.
        if (this.OutputFolder.Length == 0)
            throw new ArgumentException(Controller.NoExportDirectoryMessage);

        if (!Directory.Exists(this.OutputFolder))
        {
            // A missing folder is created only when overwriting is allowed. Each of the three
            // creation failures becomes a ComparisonException with the folder path and the
            // original exception as inner exception.
            if (m_AllowOverwrite)
            {
                try
                {
                    Directory.CreateDirectory(this.OutputFolder);
                }
                catch (UnauthorizedAccessException e)
                {
                    throw new ComparisonException(String.Format(Controller.ExportAccessDeniedMessage,
                                                            this.OutputFolder, e.Message), e);
                }
                catch (IOException e)
                {
                    throw new ComparisonException(String.Format(Controller.ExportUnableToCreateMessage,
                                                            this.OutputFolder, e.Message), e);
                }
                catch (System.Security.SecurityException e)
                {
                    throw new ComparisonException(String.Format(Controller.ExportUnableToCreateSecurityMessage, this.OutputFolder, e),e);
                }
            }
            else
            {
                throw new ComparisonException(Controller.ExportDirectoryMissingMessage);
            }
        }


        // Each flag is true only when its bit is set in SessionSettings. The flags decide the
        // summary's count columns and whether a table file is created.
        bool blnIdent = ((this.SessionSettings & SessionSettings.IncludeIdenticalRecords) == SessionSettings.IncludeIdenticalRecords);
        bool blnDiff = ((this.SessionSettings & SessionSettings.IncludeDifferentRecords) == SessionSettings.IncludeDifferentRecords);
        bool blnDestOnly = ((this.SessionSettings & SessionSettings.IncludeRecordsInTwo) == SessionSettings.IncludeRecordsInTwo);
        bool blnSrcOnly = ((this.SessionSettings & SessionSettings.IncludeRecordsInOne) == SessionSettings.IncludeRecordsInOne);

        // Holds the path of every file this run has started writing, so the catch block can delete
        // exactly those files.
        ArrayList filesExported = new ArrayList();
        try
        {

            // this section outputs the summary file
            string strDifferenceCSV = System.IO.Path.Combine(this.OutputFolder, Controller.DestinationFileName);

            // The existence check comes before the path is recorded, so a pre-existing file that
            // blocks the export is not deleted by the cleanup.
            if (File.Exists(strDifferenceCSV) && !m_AllowOverwrite)
            {
                throw new ComparisonException(String.Format(Controller.ExportFileAlreadyExistsMessage, strDifferenceCSV));
            }

            filesExported.Add(strDifferenceCSV);

            // The summary is written before any table file, and its name comes from a localized
            // resource.
            WriteDifferencesCSV(this.EngineController.Project, strDifferenceCSV, blnSrcOnly, blnDiff, blnDestOnly, blnIdent);
            percentageTracker.Increment();

            // output the difference files for each table
            foreach (TableDifference tdr in this.TableDifferences)
            {

                if (tdr.ResultsStore != null)
                {
                    percentageTracker.Message = String.Format(Controller.ExportTableName, tdr.Name);
                    percentageTracker.Increment();


                    // Brackets are stripped, then any invalid path or file name character becomes
                    // a space. For example, "[dbo].[Orders]" becomes "dbo.Orders" and is written
                    // as dbo.Orders.csv.
                    string strFixedTable = tdr.Name.Replace("[", "");
                    strFixedTable = strFixedTable.Replace("]", "");
                    char[] badcharPath = Path.GetInvalidPathChars();
                    if (strFixedTable.IndexOfAny(badcharPath) != -1)
                    {
                        foreach (char b in badcharPath)
                        {
                            strFixedTable = strFixedTable.Replace(b, ' ');
                        }
                    }
                    char[] badcharFileName = Path.GetInvalidFileNameChars();
                    if (strFixedTable.IndexOfAny(badcharFileName) != -1)
                    {
                        foreach (char b in badcharFileName)
                        {
                            strFixedTable = strFixedTable.Replace(b, ' ');
                        }
                    }

                    // If two tables clean to the same name and overwrite is allowed, the later
                    // table replaces the earlier file.
                    string fileName = System.IO.Path.Combine(this.OutputFolder, strFixedTable + ".csv");

                    if (File.Exists(fileName) && !m_AllowOverwrite)
                    {
                        throw new ComparisonException(String.Format(Controller.ExportFileAlreadyExistsMessage, fileName));
                    }

                    // One reader is opened per row type. The RowCount values decide whether the
                    // table gets a file at all.
                    Reader identReader = tdr.ResultsStore.GetReader(Row.RowType.Same);
                    Reader diffReader = tdr.ResultsStore.GetReader(Row.RowType.Different);
                    Reader srcOnlyReader = tdr.ResultsStore.GetReader(Row.RowType.In1);
                    Reader destOnlyReader = tdr.ResultsStore.GetReader(Row.RowType.In2);

                    // A file is created only if at least one row type is both included in
                    // SessionSettings and non-empty.
                    if (identReader.RowCount > 0 && blnIdent ||
                        diffReader.RowCount > 0 && blnDiff ||
                        srcOnlyReader.RowCount > 0 && blnSrcOnly ||
                        destOnlyReader.RowCount > 0 && blnDestOnly)
                    {
                        // FileMode.Create truncates an existing file, and FileShare.None keeps
                        // other processes from opening it while it is written.
                        FileStream fs = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None);
                        StreamWriter sw = new StreamWriter(fs, m_Encoding);
                        try
                        {
                            // The path is recorded before any text is written, so a failure
                            // partway through still deletes the partial file.
                            filesExported.Add(fileName);

                            // The header comes from the identical-rows reader's field list and is
                            // used for rows from all four readers. Rows are written in order:
                            // Same, Different, In1, In2.
                            WriteHeader(sw, identReader);
                            WriteRows(sw, identReader);
                            WriteRows(sw, diffReader);
                            WriteRows(sw, srcOnlyReader);
                            WriteRows(sw, destOnlyReader);
                        }
                        finally
                        {
                            // The writer is closed first so its buffered text reaches the stream.
                            // Any error from the extra stream close is ignored.
                            sw.Close();
                            try
                            {
                                fs.Close();
                            }
                            catch
                            {
                            }
                        }
                    }
                }
            }
        }
        catch
        {
            // Cancellation and any other failure both end here. Every recorded file is deleted,
            // then the original exception is rethrown unchanged.
            percentageTracker.Message = Controller.DeletingTempFilesMessage;

            // delete the incomplete files generated
            foreach (string s in filesExported)
            {
                File.Delete(s);
                percentageTracker.Increment(-1);
            }

            // Clears the flag set by CancelOperation so the exporter can run again.
            m_Cancel = false;

            throw;
        }
    }

    /// <summary>
    /// Builds the summary header and then one line per table difference. Count columns appear only
    /// for the included row types. With every flag set, the header reads Object Type, Object Owner,
    /// Object Name, the first database name plus Only, Different, the second database name plus
    /// Only, Object Name, Object Owner, All Identical.
    /// </summary>
    private void WriteDifferencesCSV(ZalriLio.DalbeBex.Engine.Project project, string filePath, bool srcOnly, bool diff, bool destOnly, bool identical)
    {

        FileStream fs = new FileStream(filePath, FileMode.Create, FileAccess.Write, FileShare.None);
        StreamWriter sw = new StreamWriter(fs, m_Encoding);

        //Don't do string resource on id strings....
        Escape(sw, "Object Type");
        CommaDelimit(sw);
        Escape(sw, "Object Owner");
        CommaDelimit(sw);
        Escape(sw, "Object Name");
        // Each optional column writes its own leading separator, so turning a flag off drops both
        // the column and its separator.
        if (srcOnly)
        {
            CommaDelimit(sw);
            Escape(sw, string.Format("{0} Only", project.DataSource1.DatabaseName));
        }
        if (diff)
        {
            CommaDelimit(sw);
            Escape(sw, "Different");
        }
        if (destOnly)
        {
            CommaDelimit(sw);
            Escape(sw, string.Format("{0} Only", project.DataSource2.DatabaseName));
        }

        // The second object's name and owner come in reverse order (name before owner) compared
        // with the first object's columns.
        CommaDelimit(sw);
        Escape(sw, "Object Name");
        CommaDelimit(sw);
        Escape(sw, "Object Owner");
        if (identical)
        {
            CommaDelimit(sw);
            Escape(sw, "All Identical");
        }
        sw.WriteLine();


        // The loop covers every table difference, including those without a results store, so each
        // one gets a summary line.
        foreach (TableDifference tdr in this.TableDifferences)
        {
            // On cancellation the summary file is closed before OperationCancelledException is
            // thrown. Export's catch block then deletes it.
            if (m_Cancel)
            {
                sw.Close();
                try
                {
                    fs.Close();
                }
                catch
                {
                }
                throw new OperationCancelledException();
            }

            Escape(sw, tdr.TableMapping.Obj1.ObjectType);
            CommaDelimit(sw);
            Escape(sw, tdr.TableMapping.Obj1.Owner);
            CommaDelimit(sw);
            Escape(sw, tdr.TableMapping.Obj1.Name);

            if (srcOnly)
            {
                CommaDelimit(sw);
                // Counts come from DifferencesSummary rather than the results store readers, and
                // go through Escape, so they are quoted like text.
                Escape(sw, tdr.DifferencesSummary.DifferenceCount(Row.RowType.In1));
            }
            if (diff)
            {
                CommaDelimit(sw);
                Escape(sw, tdr.DifferencesSummary.DifferenceCount(Row.RowType.Different));
            }
            if (destOnly)
            {
                CommaDelimit(sw);
                Escape(sw, tdr.DifferencesSummary.DifferenceCount(Row.RowType.In2));
            }

            CommaDelimit(sw);
            Escape(sw, tdr.TableMapping.Obj2.Name);
            CommaDelimit(sw);
            Escape(sw, tdr.TableMapping.Obj2.Owner);
            if (identical)
            {
                CommaDelimit(sw);
                Escape(sw, tdr.DifferencesSummary.DifferenceCount(Row.RowType.Same));
            }

            sw.WriteLine();
        }

        sw.Close();
    }



    /// <summary>
    /// Writes the culture's list separator, for example "," under en-US or ";" in many European
    /// cultures. The value is read once, when the type is first used.
    /// </summary>
    private static void CommaDelimit(TextWriter sw)
    {
        sw.Write(eolDelimiter);
    }

    /// <summary>
    /// Writes every row of one reader. Each line starts with the row's Type, then one field per
    /// entry in Values.
    /// </summary>
    private void WriteRows(TextWriter sw, Reader sr)
    {
        // Cancellation is checked once per reader, not per row, so a large reader finishes before
        // the flag takes effect.
        if (m_Cancel)
        {
            throw new OperationCancelledException();
        }

        for (int i = 0; i < sr.RowCount; i++)
        {
            Row sro = sr.GetRow(i);
            Escape(sw, sro.Type);
            object[] oa = sro.Values;
            for (int j = 0; j < oa.Length; j++)
            {
                CommaDelimit(sw);
                string strData = ConvertObjectToString(oa[j]);
                // Non-null values that are not strings are quoted directly, without quote doubling
                // or line-break changes. Strings, and nulls already turned into <NULL>, go through
                // Escape.
                if (oa[j] != null && typeof(string) != oa[j].GetType())
                {
                    sw.Write("\"{0}\"", strData);
                }
                else
                {
                    Escape(sw, strData);
                }
            }

            //end row
            sw.WriteLine();
        }
    }

    /// <summary>
    /// Calls ToString on the argument, so it must not be null. Callers in WriteRows replace null
    /// with &lt;NULL&gt; first.
    /// </summary>
    private static void Escape(TextWriter sw, object o)
    {
        //escape any double quotes correctly
        string str = o.ToString();
        // Doubles embedded quotes. For example, say "hi" is written as "say ""hi""".
        str = str.Replace("\"", "\"\"");
        // Turns CRLF into a bare LF. A lone CR or LF is left as is, inside the quoted field.
        str = str.Replace("\r\n", "\n");
        //force persistence as a string
        sw.Write("\"{0}\"", str);
    }

    /// <summary>
    /// Writes the column header line: Type, then one or two columns per field pair.
    /// </summary>
    private void WriteHeader(TextWriter sw, Reader results)
    {
        FieldPairs matchList = results.Fields;
        if (m_Cancel)
        {
            throw new OperationCancelledException();
        }

        Escape(sw, "Type");
        // A pair whose Matching is true gives one column with the suffix _k. Any other pair gives
        // a source column with _s and a destination column with _t. For example, a matching Id and
        // a non-matching Name give Type, Id_k, Name_s, Name_t.
        for (int fieldPair = 0; fieldPair < matchList.Count; fieldPair++)
        {
            string strSrcName = matchList[fieldPair].Field(false).Name;
            string strDstName = matchList[fieldPair].Field(true).Name;
            CommaDelimit(sw);
            // don't make names resources as they refer to label names
            if (matchList[fieldPair].Matching)
            {
                Escape(sw, string.Format("{0}_k", strSrcName));
            }
            else
            {
                Escape(sw, string.Format("{0}_s", strSrcName));
                CommaDelimit(sw);
                Escape(sw, string.Format("{0}_t", strDstName));
            }
        }
        sw.WriteLine();
    }

    /// <summary>
    /// Turns a cell value into text for WriteRows.
    /// </summary>
    private static string ConvertObjectToString(Object o)
    {
        // Null becomes the literal <NULL>, so an empty string and a null stay distinct in the
        // file.
        if (o == null) return "<NULL>";
        if (typeof(DateTime) == o.GetType())
        {
            // DateTime uses the current culture's default format.
            return ((DateTime)o).ToString();
        }
        // A Missing value becomes an empty field.
        if (typeof(Missing) == o.GetType())
        {
            return string.Empty;
        }
        // Only a value whose runtime type is exactly Blob reaches the placeholder. Every other
        // type, CLR included, is returned through ToString.
        if (typeof(Blob) != o.GetType()
            || typeof(CLR) == o.GetType() && ((CLR)o).HasText)
        {
            return o.ToString();
        }
        return "<Binary Data...>";
    }

    #endregion Export processes

    #region ICancellable Members

    /// <summary>
    /// Only sets the flag. The running export stops at its next check point and then deletes the
    /// files it has written.
    /// </summary>
    public void CancelOperation()
    {
        m_Cancel = true;
    }

    public StatusEventHandler Status
    {
        get { return m_StatusEvent; }
        set { m_StatusEvent = value; }
    }

    #endregion
}
