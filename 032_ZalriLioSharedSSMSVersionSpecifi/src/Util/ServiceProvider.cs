using System;
using System.Runtime.InteropServices;

namespace ZalriLio.SharedSSMS.Util
{
    public static class ServiceProvider
    {
        /// <summary>
        /// The service whose type is also the interface asked for.
        /// </summary>
        public static T GetService<T>(object application) where T : class
        {
            return GetService(application, typeof(T), typeof(T)) as T;
        }

        /// <summary>
        /// Asks the host for a service through the COM service provider and returns it as a managed
        /// object, or null when the host is not a COM service provider or returns no pointer.
        /// </summary>
        public static object GetService(object application, Type serviceType, Type interfaceType)
        {
            if (!(application is Microsoft.VisualStudio.OLE.Interop.IServiceProvider serviceProvider))
                return null;

            var serviceGuid = serviceType.GUID;
            var interfaceGuid = interfaceType.GUID;
            serviceProvider.QueryService(ref serviceGuid, ref interfaceGuid, out var punk);
            if (punk == IntPtr.Zero)
                return null;
            try
            {
                return Marshal.GetObjectForIUnknown(punk);
            }
            finally
            {
                // QueryService hands back an AddRef'd pointer; the runtime wrapper holds its own.
                Marshal.Release(punk);
            }
        }
    }
}
