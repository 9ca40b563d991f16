/*
 * Assembly model holding its XAML files and a link back to its application.
 */
using System.Collections.Generic;

namespace Reflector.BamlDecompiler.Model
{
    interface IAssembly
    {
        string Name { get; }

        IList<IXamlFile> XamlFiles { get; }

        IApplication Application { get; }
    }
}
