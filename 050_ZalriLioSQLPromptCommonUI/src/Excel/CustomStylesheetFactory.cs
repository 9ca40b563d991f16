/*
 * Builds the stylesheet for a generated workbook and sets which cell style index each kind of
 * value uses. AddStylesheet creates the styles part and fills it with the default content. It then
 * inserts two cell formats: one at DateStyleIndex that points to the number format id in
 * _dateFormatId, and one at CustomDateTimeStyleIndex that points to a new custom number format
 * holding _dateTimeFormatForExcel. Callers put these index properties on cells, so the indexes
 * must match the insert positions.
 */
using DocumentFormat.OpenXml;
using DocumentFormat.OpenXml.Packaging;

namespace ZalriLio.SQLPrompt.CommonUI.Excel
{
    internal class CustomStylesheetFactory : ICustomStylesheetFactory
    {
        private readonly UInt32Value _dateFormatId = 14;

        private const string _dateTimeFormatForExcel = "yyyy-MM-dd HH:mm:ss.000";
        private readonly UInt32Value _customFormatId = 164;

        public UInt32Value DefaultStyleIndex => 0;

        public UInt32Value DateStyleIndex => 1;

        public UInt32Value CustomDateTimeStyleIndex => 2;

        public void AddStylesheet(WorkbookPart workbookPart)
        {
            var workbookStylesPart = workbookPart.AddNewPart<WorkbookStylesPart>();
            DefaultStylesheetFactory.GenerateWorkbookStylesPart1Content(workbookStylesPart);

            // The date format must be inserted at position 1 before the custom format goes in at
            // position 2. Reversing these two calls would put the formats at different positions
            // from the ones DateStyleIndex and CustomDateTimeStyleIndex report.
            AddDateFormatToStylesheet(workbookStylesPart.Stylesheet);
            AddCustomDateTimeFormatToStylesheet(workbookStylesPart.Stylesheet);
        }

        private void AddCustomDateTimeFormatToStylesheet(DocumentFormat.OpenXml.Spreadsheet.Stylesheet stylesheet)
        {
            var numberingFormat = new DocumentFormat.OpenXml.Spreadsheet.NumberingFormat()
            {
                FormatCode = _dateTimeFormatForExcel,
                NumberFormatId = _customFormatId
            };

            var numberingFormats = new DocumentFormat.OpenXml.Spreadsheet.NumberingFormats();
            numberingFormats.Append(numberingFormat);
            // The spreadsheet schema expects the count attribute to match the number of child
            // elements, which is 1 here.
            numberingFormats.Count = (uint)numberingFormats.ChildElements.Count;

            var customDateTimeFormatReference = new DocumentFormat.OpenXml.Spreadsheet.CellFormat()
            {
                NumberFormatId = _customFormatId,
                ApplyNumberFormat = true
            };

            // The spreadsheet schema requires the number formats element to be the first child of
            // the stylesheet, so it is inserted at position 0 rather than appended.
            stylesheet.InsertAt(numberingFormats, 0);
            stylesheet.CellFormats.InsertAt(customDateTimeFormatReference, (int)CustomDateTimeStyleIndex.Value);
        }

        private void AddDateFormatToStylesheet(DocumentFormat.OpenXml.Spreadsheet.Stylesheet stylesheet)
        {
            var dateFormatReference = new DocumentFormat.OpenXml.Spreadsheet.CellFormat()
            {
                NumberFormatId = _dateFormatId,
                ApplyNumberFormat = true
            };
            stylesheet.CellFormats.InsertAt(dateFormatReference, (int)DateStyleIndex.Value);
        }
    }
}
