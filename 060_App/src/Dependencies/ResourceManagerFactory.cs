using System;
using System.Resources;

namespace Dependencies
{
    /// <summary>
    /// Miscellaneous utilities, convenience methods.
    /// </summary>
    internal static class ResourceManagerFactory
    {
        /// <summary>
        /// Get the resource manager for the supplied type.
        /// This assumes that the resource name is the fully qualified name of the type.
        /// </summary>
        /// <param name="type">The type to find the resource manager for.</param>
        /// <returns>The resource manager for the supplied type.</returns>
        public static ResourceManager CreateResourceManager(Type type)
        {
            // The resource base name is the type's full name, e.g. "Dependencies.ObjectTypeLabels"
            // for ObjectTypeLabels.
            return new ResourceManager(type.FullName, type.Assembly);
        }
    }
}
