using System.CodeDom.Compiler;

namespace ZalriLio.Update.ZalriLioUpdateService
{
    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void CheckForUpdatesCompletedEventHandler(object sender, CheckForUpdatesEventArgs e);

    [GeneratedCode("System.Web.Services", "4.0.30319.1")]
    public delegate void SetIgnoreCompletedEventHandler(object sender, SetIgnoreEventArgs e);
}
