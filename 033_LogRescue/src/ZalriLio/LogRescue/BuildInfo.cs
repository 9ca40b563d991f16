/*
 * Loads build metadata once from this class's embedded resources on first use of the type, caches
 * it in static fields and exposes it through read-only properties and a combined summary.
 */
using System;
using System.Resources;

namespace ZalriLio.LogRescue {
	public class BuildInfo {

		static BuildInfo() {
			ResourceManager rm = new ResourceManager(typeof(BuildInfo));

			m_BuildNumber  = rm.GetString("BuildNumber");
			m_Version = rm.GetString("Version");
			m_Project = rm.GetString("Project");
			// A missing BuildDateTime resource makes this unboxing throw, so the type fails to
			// initialize.
			m_BuildDateTime = (DateTime) rm.GetObject("BuildDateTime");
		}

		private static string m_Version;
		private static string m_Project;
		private static DateTime m_BuildDateTime;
		private static string m_BuildNumber;

		public static string BuildNumber {
			get {
				return m_BuildNumber;
			}
		}

		public static string Version {
			get {
				return m_Version;
			}
		}

		public static string Project {
			get {
				return m_Project;
			}
		}

		public static DateTime BuildDateTime {
			get {
				return m_BuildDateTime;
			}
		}

		public static string Summary {
			get {
				// For example, Project "App", Version "1.2" and BuildNumber "29" give "App Version
				// 1.2.29".
				return String.Format("{0} Version {1}.{2}", Project, Version, BuildNumber);
			}
		}
	}
}
