using ZalriLio.Compare.CommonUI.Interfaces.ReportService;

namespace ZalriLio.SqlServer.SharedGUI.Services
{
    internal class ReportsService : IReportsService
    {
        public string CommandText => "Create Report...";
    }
}
