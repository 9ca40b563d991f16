using System.Reflection;
using ZalriLio.SQLPrompt.CommonUI.Utils;

namespace ZalriLio.SqlPrompt.Core.Utils
{
    /// <summary>
    /// Reads fields and properties of the host's objects by name, public or not.
    /// </summary>
    public static class ReflectionExtensions
    {
        public static T GetFieldValue<T>(this object instance, string field) => ReflectionUtils.GetFieldValue<T>(instance, field);

        public static T GetPropertyValue<T>(this object instance, string property)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            return (T)instance.GetType().GetProperty(property, flags).GetValue(instance);
        }

        /// <summary>
        /// False, with value left at its default, when the object has no such property.
        /// </summary>
        public static bool TryGetPropertyValue<T>(this object instance, string property, out T value)
        {
            const BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;
            var info = instance.GetType().GetProperty(property, flags);
            value = info == null ? default(T) : (T)info.GetValue(instance);
            return info != null;
        }
    }
}
