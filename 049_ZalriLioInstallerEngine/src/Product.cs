using System;
using ZalriLio.InstallerEngine.Project;

namespace ZalriLio.InstallerEngine
{
    /// <summary>
    /// One product of the bundle project, as offered to the user: its project item, and whether
    /// ProjectItems.xml selects it by default or only advertises it.
    /// </summary>
    public class Product
    {
        public Product(IToolbeltProjectItem projectItem)
        {
            ProjectItem = projectItem;
        }

        public IToolbeltProjectItem ProjectItem { get; }

        public Guid UpgradeCode => ProjectItem.UpgradeCode;

        public bool SelectByDefault { get; set; }

        public bool AdvertiseOnly { get; set; }
    }
}
