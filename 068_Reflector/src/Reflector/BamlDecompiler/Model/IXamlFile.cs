/*
 * XAML file model: name, main data, a resource data list and a string-to-string namespace map.
 */
using System.Collections.Generic;

namespace Reflector.BamlDecompiler.Model
{
    interface IXamlFile
    {
        string Name { get; }

        IXamlData XamlData { get; }

        IList<IXamlData> Resources { get; }

        IDictionary<string, string> Namespaces { get; }
    }
}
