/*
 * Adds GetTypedService, which fetches a service by type and returns null when it is missing or of
 * another type.
 */
namespace Reflector.Application
{
    using System;

    public static class ServiceProviderExtension
    {
        public static T GetTypedService<T>(this IServiceProvider sp) where T : class
        {
            return sp.GetService(typeof(T)) as T;
        }
        
    }

}
