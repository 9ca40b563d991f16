/*
 * Describes a snapshot-file data source by one file name, with an all-files dialog filter taken
 * from the localized strings when the instance is made. It matches, clones, and reads and writes
 * XML like the other single-file sources. WriteXml wraps the output of the virtual WriteProperties
 * in an element named by ElementName, and ReadXml accepts only an element with that name.
 */
using System;
using System.Xml;

namespace DependencyTracker.Core
{
    internal class SnapshotSource : IDataSource, IXmlNode, IFileSource
    {
        private string fileName = string.Empty;
        private readonly string fileDialogFilter = LocalizedStrings.GetText("Filter.AllFiles");

        public virtual string FileName
        {
            get => fileName;
            set => fileName = value;
        }

        protected virtual void WriteProperties(
            XmlTextWriter writer)
        {
            writer.WriteElementString("fileName", fileName);
        }

        public virtual string FileDialogFilter => fileDialogFilter;

        public virtual ProjectType Type => ProjectType.Snapshot;

        public virtual bool IsSameSource(IDataSource other)
        {
            if (other.Type != Type) return false;

            var source = other as IFileSource;

            // Reached only for Snapshot sources. One that lacks IFileSource throws, and file names
            // then compare as exact text.
            if (!(other is IFileSource)) throw new ArgumentException();

            if (source.FileName != FileName) return false;

            return true;
        }

        public virtual IFileSource CreateNew()
        {
            return new SnapshotSource();
        }

        public virtual IDataSource Clone()
        {
            var clone = (SnapshotSource)CreateNew();

            clone.FileName = FileName;

            return clone;
        }

        public virtual string GetDisplayName()
        {
            // Drops the folder and extension, so two snapshots with the same name in different
            // folders display alike.
            return System.IO.Path.GetFileNameWithoutExtension(fileName);
        }

        public virtual string ElementName => "snapshotSourceBase";

        public virtual void WriteXml(XmlTextWriter writer)
        {
            writer.WriteStartElement(ElementName);
            WriteProperties(writer);
            writer.WriteEndElement();
        }

        public virtual void ReadXml(XmlElement element)
        {
            if (element.LocalName != ElementName) throw new ArgumentException("element");

            fileName = new XmlElementReader(element).GetOrAddChild("fileName").Value;
        }
    }
}
