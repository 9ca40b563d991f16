/*
 * Holds a loaded project's products, title and EULA bytes in get-only properties set once at
 * construction, as ToolbeltProjectProvider does.
 */
using System.Collections.Generic;
using ZalriLio.InstallerEngine.Interfaces;

namespace ZalriLio.Installer.Adapter
{
    public class Project
    {
        public Project(IEnumerable<IEngineProduct> products,
            string title, byte[] eula)
        {
            Products = products;
            Title = title;
            EULA = eula;
        }

        public IEnumerable<IEngineProduct> Products { get; }

        public string Title { get; }

        public byte[] EULA { get; }
    }
}
