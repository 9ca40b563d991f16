using System.Reflection;

namespace ZalriLio.Shared.Utils
{
    /// <summary>
    /// Provides properties about products which handles generating benign string values to help keep a consistent experience from product to product.
    /// </summary>
    public class ProductProperties
    {
        private readonly Assembly _assembly;

        public ProductProperties(Assembly assembly)
        {
            _assembly = assembly;
        }

        /// <summary>
        /// The name of the product to use in UI, taken from the assembly title.
        /// </summary>
        public string Name
        {
            get
            {
                // Relies on the assembly carrying an AssemblyTitleAttribute.
                var attribute = _assembly.GetCustomAttribute<AssemblyTitleAttribute>();
                return attribute.Title;
            }
        }

        /// <summary>
        /// The version of the product to use in UI.
        /// </summary>
        public string Version
        {
            get
            {
                return _assembly.GetName().Version.ToString();
            }
        }

        /// <summary>
        /// A helper to get consistent language and formatting with the product name and version, ie been with 'Product version: ' string.
        /// </summary>
        public string NameAndVersionLabel
        {
            get
            {
                return Name + " - Product version: " + Version;
            }
        }
    }
}
