/*
 * Wraps each installed Windows service in a ServiceInfo and caches two lists: all services, and
 * the subset flagged as .NET services. One lock guards both caches. The .NET list is filtered from
 * the all-services list, so a refresh there also rebuilds the full list.
 */
using System;
using System.Collections.Generic;
using System.ServiceProcess;
using Microsoft.Win32;
using ZalriLio.Profiler.Logging;

namespace ZalriLio.Profiler.Services
{
	public static class ServiceInfoFactory
	{
		private static readonly object m_serviceLock = new object();
		private static C5.ArrayList<ServiceInfo> m_allServices;
		private static C5.ArrayList<ServiceInfo> m_dotnetServices;

		public static IList<ServiceInfo> GetAllServices(bool refresh)
		{
			lock (m_serviceLock)
			{
				if (m_allServices == null || refresh)
				{
					ServiceController[] controllers = ServiceController.GetServices();
					var serviceInfos = new C5.ArrayList<ServiceInfo>();
					foreach (ServiceController sc in controllers)
					{
						serviceInfos.Add(new ServiceInfo(sc));
					}
					// Orders by ServiceInfo.CompareTo, which compares the "ServiceName -
					// DisplayName" text.
					serviceInfos.Sort();
					m_allServices = serviceInfos;
				}
				return m_allServices;
			}
		}

		public static IList<ServiceInfo> GetDotnetServices(bool refresh)
		{
			lock (m_serviceLock)
			{
				if (m_dotnetServices == null || refresh)
				{
					var services = new C5.ArrayList<ServiceInfo>();
					// Monitor locks are reentrant, so this nested call can take m_serviceLock
					// again without deadlocking.
					foreach (ServiceInfo service in GetAllServices(refresh))
					{
						if (service.IsDotNetService && service.ServiceName != "ANTSProfiler")
						{
							services.Add(service);
						}
					}
					m_dotnetServices = services;
				}
				return m_dotnetServices;
			}
		}
	}
}
