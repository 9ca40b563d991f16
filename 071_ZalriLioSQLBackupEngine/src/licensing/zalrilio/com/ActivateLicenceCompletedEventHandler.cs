namespace ZalriLio.SQLBackup.Engine.licensing.zalrilio.com
{
	using System.CodeDom.Compiler;

	[GeneratedCodeAttribute("System.Web.Services", "4.7.2556.0")]
	public delegate void ActivateLicenceCompletedEventHandler(object sender, ActivateLicenceCompletedEventArgs e);
}
