/*
 * Each call sends one usage line of the form "Name = value", and bool values are written as their
 * ToString text, True or False.
 */
using ZalriLio.Reflector.Addin.Engine;
using Annotations;

namespace UsageReporting
{
	static class UsageReporter
	{
		static public void ReportWebSiteUsage(IIntegrationEngine engine)
		{
			UsageTracker.ReportUsage("WebSite = " + engine.IsWebSite);
		}

		static public void ReportBoolUsage(bool connected)
		{
			UsageTracker.ReportUsage("Connected = " + connected);
		}

		static public void ReportTextUsage(string application)
		{
			UsageTracker.ReportUsage("Application = " + application);
		}
	}
}
