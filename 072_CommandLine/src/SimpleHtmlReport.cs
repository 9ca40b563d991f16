using System.Collections.Generic;
using ZalriLio.DalbeBex.Engine;

/// <summary>
/// Class that extends the <see cref="XsltReportGenerator"/> class to generate a simpler HTML report.
/// </summary>
class SimpleHtmlReport : XsltReportGenerator
{
    public SimpleHtmlReport(Project project, IEnumerable<Difference> diff, ZalriLio.DalbeBex.Engine.Options options)
        : base(project, diff, options)
    {
    }

    /// <summary>
    /// Names the stylesheet the base generator uses; the report differs from the default only by
    /// this choice.
    /// </summary>
    protected override string XSL_name
    {
        get
        {
            return "DalbeBexSimpleHTMLReport.xsl";
        }
    }
}
