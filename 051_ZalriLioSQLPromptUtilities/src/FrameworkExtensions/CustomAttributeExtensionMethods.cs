/*
 * Returns the attributes of type T on a reflection member. The one-argument overload passes true,
 * so inherited attributes are searched too, and OfType narrows the returned object array to T.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace ZalriLio.SQLPrompt.Utilities.FrameworkExtensions
{
    public static class CustomAttributeExtensionMethods
    {
        public static IEnumerable<T> GetCustomAttributes<T>(this ICustomAttributeProvider provider)
            where T : Attribute
        {
            return provider.GetCustomAttributes<T>(true);
        }

        public static IEnumerable<T> GetCustomAttributes<T>(this ICustomAttributeProvider provider, bool inherit)
            where T : Attribute
        {
            if (provider == null)
                throw new ArgumentNullException("provider");
            return provider.GetCustomAttributes(typeof (T), inherit).OfType<T>();
        }
    }
}
