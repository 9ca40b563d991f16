using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;

//Used to write out diffs in a file that can be opened and read by Excel.
internal class ExcelReport : XsltReportGenerator {
    public ExcelReport(Project project, IEnumerable<Difference> diff, ZalriLio.DalbeBex.Engine.Options options) : base(project, diff, options) {
    }

    /// <summary>
    /// Loaded from the folder of the running assembly.
    /// </summary>
    protected override string XSL_name {
        get { return @"DalbeBexExcel.xsl"; }
    }
}
