/*
 * Identifies an empty database: serializing writes nothing to the XML writer, its path string is
 * always "Empty" and it never reports itself as a snapshot.
 */
using System.Diagnostics.CodeAnalysis;
using System.Xml;
using ZalriLio.Oracle.Common;

namespace ZalriLio.Oracle.SchemaCompare.ObjectModel.Population
{
    /// <summary>
    /// Identifies an empty database
    /// </summary>
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
    internal sealed class EmptyIdentifier : IDatabaseIdentifier
    {
        public void Serialize(XmlWriter writer) {}

        public string FilePathString
        {
            get { return "Empty"; }
        }

        public bool IsSnapshot => false;
    }
}
