/*
 * Two SOAP client proxies over SoapHttpClientProtocol. UploadReportLoginService1 sends a license
 * ID and receives a server URL string. ReportingService1 takes a server URL in its constructor,
 * uploads report bytes with email, app name and build number, and returns a string reply. Both
 * turn off Expect: 100-Continue.
 */
namespace SmartAssembly.SmartExceptionsCore;

[System.Web.Services.WebServiceBinding(Name="LoginServiceSoap", Namespace="http://www.smartassembly.com/webservices/UploadReportLogin/")]
internal class UploadReportLoginService1 : System.Web.Services.Protocols.SoapHttpClientProtocol
{
    public UploadReportLoginService1()
    {
        // Plain concatenation, so UploadReportServer must end with a slash for the file name to
        // land inside its path.
        this.Url = WebServicesClient1.UploadReportServer + "UploadReportLogin.asmx";
        // Milliseconds: 30 seconds here, against 180 seconds for uploads.
        this.Timeout = 30000;
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethod("http://www.smartassembly.com/webservices/UploadReportLogin/GetServerURL")]
    public string GetServerURL(string licenseID)
    {
        var results = this.Invoke("GetServerURL", new object[] {
                    licenseID});
        // Invoke returns the SOAP results in order; index 0 is the return value, and a non-string
        // there throws on the cast.
        return ((string)(results[0]));
    }
    
    protected override System.Net.WebRequest GetWebRequest(System.Uri uri)
    {
		System.Net.WebRequest w = base.GetWebRequest(uri);
     	// Sends the POST body without waiting for a 100 Continue reply. This sets the shared
     	// ServicePoint, so other requests to the same host are affected too.
     	if (w is System.Net.HttpWebRequest) ((System.Net.HttpWebRequest)w).ServicePoint.Expect100Continue = false;

		return w;
	}
}

[System.Web.Services.WebServiceBinding(Name="ReportingServiceSoap", Namespace="http://www.smartassembly.com/webservices/Reporting/")]
internal class ReportingService1 : System.Web.Services.Protocols.SoapHttpClientProtocol
{
    public ReportingService1(string serverUrl)
    {
        // Same concatenation rule: a serverUrl ending in a slash yields its Reporting.asmx child.
        this.Url = serverUrl + "Reporting.asmx";
        this.Timeout = 180000;
    }
    
    [System.Web.Services.Protocols.SoapDocumentMethod("http://www.smartassembly.com/webservices/Reporting/UploadReport2")]
    public string UploadReport2(string licenseID, [System.Xml.Serialization.XmlElement(DataType="base64Binary")] byte[] data, string email, string appFriendlyName, string buildFriendlyNumber)
    {
        var results = this.Invoke("UploadReport2", new object[] {
                    licenseID,
                    data,
                    email,
                    appFriendlyName,
                    buildFriendlyNumber});
        return ((string)(results[0]));
    }
    
    protected override System.Net.WebRequest GetWebRequest(System.Uri uri)
    {
		System.Net.WebRequest w = base.GetWebRequest(uri);
     	if (w is System.Net.HttpWebRequest) ((System.Net.HttpWebRequest)w).ServicePoint.Expect100Continue = false;

		return w;
	}
}
