using System;

namespace ZalriLio.DependencyViewer.UsageReporting
{
	/// <summary>
	/// Stand-in for the program's usage reporting (a host service, not rebuilt): written for this
	/// build from its callers (AppHost, the add-objects dialog, the diagram, the work area). It
	/// sends nothing anywhere.
	/// </summary>
	internal class DependencyTrackerApplicationUsageHelper : IDisposable
	{
		public void ReportFeatureUsage(FeatureUsageEvent usageEvent)
		{
		}

		public void ReportProductUsage(ProductUsageEventType eventType)
		{
		}

		public void Dispose()
		{
		}
	}

	/// <summary>A feature used, with the number of servers it ran over.</summary>
	internal sealed class FeatureUsageEvent
	{
		private FeatureUsageEvent(string name, int serverCount)
		{
			Name = name;
			ServerCount = serverCount;
		}

		public string Name { get; }

		public int ServerCount { get; }

		public static FeatureUsageEvent AddObjectsEvent(int serverCount) => new FeatureUsageEvent("AddObjects", serverCount);

		public static FeatureUsageEvent UpdateObjectsEvent(int serverCount) => new FeatureUsageEvent("UpdateObjects", serverCount);
	}

	internal enum ProductUsageEventType
	{
		DiagramUpdated
	}
}
