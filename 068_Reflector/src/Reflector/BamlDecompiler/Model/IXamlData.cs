/*
 * XAML data as an XPath-navigable node, with its name, owning file and dependent data items.
 */
using System.Collections.Generic;
using System.Xml.XPath;

namespace Reflector.BamlDecompiler.Model
{
    interface IXamlData : IXPathNavigable
    {
        string Name { get; }

        IXamlFile XamlFile { get; }

        IList<IXamlData> Dependencies { get;}
        
    }
}
