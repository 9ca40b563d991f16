/*
 * Describes a backup-file data source by a single file name, compares it with other sources,
 * copies it, and saves it to and loads it from XML. WriteXml wraps the output of the virtual
 * WriteProperties in an element named by ElementName. ReadXml accepts only an element with that
 * same name, so the two stay paired.
 */
using System;
using System.Xml;

namespace DependencyTracker.Core
{
    internal class BackupSource : IDataSource, IXmlNode, IScriptFile
    {
        private string fileName = string.Empty;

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

        public virtual ProjectType Type => ProjectType.Backup;

        public virtual bool IsSameSource(IDataSource other)
        {
            if (other.Type != Type) return false;

            var source = other as IScriptFile;

            // Reached only when the types match, so a source that reports the Backup type but does
            // not implement IScriptFile is rejected here. File names compare as exact,
            // case-sensitive text.
            if (!(other is IScriptFile)) throw new ArgumentException("other");

            if (source.FileName == FileName) return true;

            return false;
        }

        public virtual IScriptFile CreateNew()
        {
            return new BackupSource();
        }

        public virtual IDataSource Clone()
        {
            // CreateNew is virtual, so a subclass that overrides it gets a clone of its own type
            // before FileName is copied.
            var clone = (BackupSource)CreateNew();

            clone.FileName = FileName;

            return clone;
        }

        public virtual string GetDisplayName()
        {
            return System.IO.Path.GetFileNameWithoutExtension(fileName);
        }

        public virtual string ElementName => "backupSourceBase";

        public virtual void WriteXml(XmlTextWriter writer)
        {
            writer.WriteStartElement(ElementName);
            WriteProperties(writer);
            writer.WriteEndElement();
        }

        public virtual void ReadXml(XmlElement element)
        {
            if (element.LocalName != ElementName) throw new ArgumentException();

            fileName = new XmlElementReader(element).GetOrAddChild("fileName").Value;
        }
    }
}
