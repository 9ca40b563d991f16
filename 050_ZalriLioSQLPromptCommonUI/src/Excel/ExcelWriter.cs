/*
 * Streams one results-grid selection into a new .xlsx package on the caller's stream. It adds the
 * workbook part and stylesheet first, then streams the worksheet: a header row of column names,
 * followed by one row per grid row with each cell converted by the cell factory. Last, it writes
 * the workbook element that lists the single sheet. Progress goes through three events: total rows
 * including the header, each 1-based row number, and completion. A cancellation throws
 * OperationCanceledException out of the using block, and ScriptingFinished is then not raised.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;
using DocumentFormat.OpenXml.Spreadsheet;
using ZalriLio.SQLPrompt.CommonUI.Editor.ResultsGrid;

namespace ZalriLio.SQLPrompt.CommonUI.Excel
{
    public class ExcelWriter
    {
        private readonly ExcelCellFactory _cellFactory;
        /// <summary>
        /// Shared with _cellFactory, so the style indices that cells read come from the same object
        /// that adds the stylesheet to the workbook.
        /// </summary>
        private readonly CustomStylesheetFactory _stylesheetFactory;
 
        public event Action<long> ScriptingStarted;
        public event Action<int> CurrentRowFinished;
        public event Action ScriptingFinished;

        public ExcelWriter()
        {
            _stylesheetFactory = new CustomStylesheetFactory();
            _cellFactory = new ExcelCellFactory(_stylesheetFactory);
        }
        
        public bool HasValidSelection(IList<ResultsGridSelection> selections)
        {
            // Accepts exactly one selection that has at least one row and one column; several
            // selections are rejected because only the first is ever written.
            if (selections.Count == 1 && selections.All(x => x.RowCount > 0) && selections.All(x => x.ColumnCount > 0))
            {
                return true;
            }

            return false;
        }

        public void WriteSelectionAsExcel(IList<ResultsGridSelection> selections, Stream stream, CancellationToken cancellationToken)
        {
            // First throws on an empty list, so check the selection with HasValidSelection
            // beforehand.
            var singleSelection = selections.First();
            const int headerSize = 1;
            // For example, 10 selected rows report 11 total rows, because the header row counts as
            // one.
            var totalRows = singleSelection.RowCount + headerSize;

            OnScriptingStarted(totalRows);

            using (var excelDoc = SpreadsheetDocument.Create(stream, SpreadsheetDocumentType.Workbook))
            {
                var worksheetPart = SetUpExcelDoc(excelDoc);
                WriteDataToWorksheet(cancellationToken, worksheetPart, singleSelection);
                // The workbook is written after the worksheet part exists, because its Sheet entry
                // needs that part's relationship id.
                WriteWorksheetToExcelDoc(excelDoc, worksheetPart);

                excelDoc.Close();
            }

            OnScriptingFinished();
        }

        private WorksheetPart SetUpExcelDoc(SpreadsheetDocument excelDoc)
        {
            var workbookPart = excelDoc.AddWorkbookPart();
            _stylesheetFactory.AddStylesheet(workbookPart);
            return workbookPart.AddNewPart<WorksheetPart>();
        }

        private void WriteDataToWorksheet(CancellationToken cancellationToken, WorksheetPart worksheetPart, ResultsGridSelection selection)
        {
            using (var writer = OpenXmlWriter.Create(worksheetPart))
            {
                // Rows are streamed between these start elements and the two matching
                // WriteEndElement calls, so the whole sheet is never built in memory.
                writer.WriteStartElement(new Worksheet());
                writer.WriteStartElement(new SheetData());
                WriteColumnHeaders(selection.Columns, writer, cancellationToken);
                WriteRows(selection, writer, cancellationToken);
                writer.WriteEndElement();
                writer.WriteEndElement();
                writer.Close();
            }
        }

        private static void WriteWorksheetToExcelDoc(SpreadsheetDocument excelDoc, WorksheetPart worksheetPart)
        {
            using (var writer = OpenXmlWriter.Create(excelDoc.WorkbookPart))
            {
                // Uses a fixed name and SheetId 1, since the workbook only ever contains this one
                // sheet.
                var sheet = new Sheet
                {
                    Name = "Sheet1",
                    SheetId = 1,
                    Id = excelDoc.WorkbookPart.GetIdOfPart(worksheetPart)
                };

                var sheets = new Sheets();
                sheets.Append(sheet);

                // Add sheets to the workbook
                var workbook = new Workbook { Sheets = sheets };
               
                writer.WriteElement(workbook);
                writer.Close();
            }
        }

        private void WriteColumnHeaders(IEnumerable<ResultsGridColumn> columns, OpenXmlWriter writer, CancellationToken cancellationToken)
        {
            var row = new Row();
            foreach (var column in columns)
            {
                cancellationToken.ThrowIfCancellationRequested();
                // Header cells are always text and hold the column's unescaped name.
                var cell = new Cell { CellValue = new CellValue(column.UnescapedName), DataType = CellValues.String };
                row.Append(cell);
            }

            writer.WriteElement(row);
            OnRowFinished(1); // count the header
        }
        
        private void WriteRows(ResultsGridSelection selection, OpenXmlWriter writer, CancellationToken cancellationToken)
        {
            // Each data row is reported when its first cell is reached, before any cell of it is
            // converted; the first data row reports 2, after the header's 1.
            var currentRowCount = 1; // The header row has been written already in the WriteColumnHeaders method
            var row = new Row();
            foreach (var resultsGridCell in selection.Cells)
            {
                if (selection.IsFirstColumn(resultsGridCell.Column))
                {
                    cancellationToken.ThrowIfCancellationRequested(); // Since it's calling the results grid directly, for safety cancel after every row instead of every cell
                    currentRowCount++;
                    OnRowFinished(currentRowCount);
                }

                row.Append(_cellFactory.ConvertToExcelCell(resultsGridCell));

                // A row is written and replaced only at the selection's last column, so each grid
                // row in Cells must end with that column's cell.
                if (selection.IsLastColumn(resultsGridCell.Column))
                {
                    writer.WriteElement(row);
                    row = new Row();
                }
            }
        }

        private void OnScriptingStarted(long totalRows)
        {
            // The null-conditional invoke skips the event when no handler is attached, as do the
            // two methods below.
            ScriptingStarted?.Invoke(totalRows);
        }
        
        private void OnRowFinished(int currentRow)
        {
            CurrentRowFinished?.Invoke(currentRow);
        }
        
        private void OnScriptingFinished()
        {
            ScriptingFinished?.Invoke();
        }
    }
}
