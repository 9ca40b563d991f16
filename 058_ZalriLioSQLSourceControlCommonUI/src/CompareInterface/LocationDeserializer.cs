using System;
using System.Xml.Linq;
using ZalriLio.SQLSourceControl.Engine.Interfaces.Vcs;
using ZalriLio.Vcs.Common.Generic;
using ZalriLio.Vcs.Common.Generic.Hooks;

namespace ZalriLio.SQLSourceControl.CommonUI.CompareInterface
{
    /// <summary>
    /// Makes a location again from the XML the comparison tool kept of it (written from the caller,
    /// the compare link). No file holds the locations' XML form; the one kind of location the engine
    /// links here, a working folder, reads as &lt;WorkingFolder&gt;folder&lt;/WorkingFolder&gt;.
    /// </summary>
    internal static class LocationDeserializer
    {
        public static ISrcCLocation GetLocation(string xml)
        {
            var root = XElement.Parse(xml);
            if (root.Name.LocalName != "WorkingFolder" || string.IsNullOrWhiteSpace(root.Value))
                throw new ArgumentException("Unsupported location XML.", nameof(xml));
            return new WorkingFolderGenericLocation(root.Value.Trim(), GenericHooksConfigFiles.Blank);
        }
    }
}
