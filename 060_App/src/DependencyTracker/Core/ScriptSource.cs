/*
 * Describes a script-file data source by a single file name and handles matching, cloning, and XML
 * reading and writing for it. WriteXml wraps the output of the virtual WriteProperties in an
 * element named by ElementName. ReadXml rejects any element whose name differs, so a saved source
 * reloads only into the same kind.
 */
using System;
using System.Xml;

namespace DependencyTracker.Core
{
    internal class ScriptSource : IDataSource, IXmlNode, IReportFile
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

        public virtual ProjectType Type => ProjectType.Script;

        public virtual bool IsSameSource(IDataSource other)
        {
            if (other.Type != Type) return false;

            var source = other as IReportFile;

            // Reached only for sources of the Script type. One that does not implement IReportFile
            // throws, and file names compare as exact, case-sensitive text.
            if (!(other is IReportFile)) throw new ArgumentException("other");

            if (source.FileName != FileName) return false;

            return true;
        }

        public virtual IReportFile CreateNew()
        {
            return new ScriptSource();
        }

        public virtual IDataSource Clone()
        {
            var clone = (ScriptSource)CreateNew();

            clone.FileName = FileName;

            return clone;
        }

        public virtual string GetDisplayName()
        {
            // Drops the folder and extension; for example, "C:\work\setup.sql" shows as "setup".
            return System.IO.Path.GetFileNameWithoutExtension(fileName);
        }

        public virtual string ElementName => "scriptSourceBase";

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
