// Stands in for the crash-report runtime's report-server address (an error-report web service,
// a server): none is known here, so the address is empty and the two SOAP clients built on it
// send nothing (a call fails on the relative address before any request goes out).
namespace SmartAssembly.SmartExceptionsCore;

internal static class WebServicesClient1
{
    internal const string UploadReportServer = "";
}
