/*
 * Describes a data source made of an ordered list of file and folder paths, with both kinds
 * allowed and an all-files dialog filter taken from the localized strings. The list is serialized
 * through the inherited PathListSerializer helpers. WriteXml writes a "paths" element holding one
 * indexed "path" element per entry, and ReadXml finds that element and adds the paths back in
 * index order.
 */
using System;
using System.Collections;
using System.Xml;

namespace DependencyTracker.Core
{
    internal class FileSystemSource : PathListSerializer, IDataSource, IXmlNode, IFolderSource
    {
        private readonly ArrayList paths = new ArrayList();

        private readonly string fileDialogFilter = LocalizedStrings.GetText("Filter.AllFiles");
        private readonly bool supportFiles = true;
        private readonly bool supportFolders = true;

        protected virtual void WriteProperties(
            XmlTextWriter writer)
        {
            writer.WriteStartElement("paths");
            WriteList(paths, "path", writer);
            writer.WriteEndElement();
        }

        public virtual IList Paths => paths;

        public virtual string FileDialogFilter => fileDialogFilter;

        public virtual bool SupportFiles => supportFiles;

        public virtual bool SupportFolders => supportFolders;

        public virtual ProjectType Type => ProjectType.FileSystem;

        public virtual bool IsSameSource(IDataSource other)
        {
            if (other.Type != Type) return false;

            var folderSource = other as IFolderSource;

            if (folderSource == null) throw new ArgumentException("other");

            // Two sources match only when they hold the same paths in the same order, compared as
            // exact text, so ["a", "b"] and ["b", "a"] differ.
            if (folderSource.Paths.Count != Paths.Count) return false;

            for (var i = 0; i < Paths.Count; i++)
            {
                var path = (string)Paths[i];
                var otherPath = (string)folderSource.Paths[i];

                if (path != otherPath) return false;
            }

            return true;
        }

        public virtual IFolderSource CreateNew()
        {
            return new FileSystemSource();
        }

        public virtual IDataSource Clone()
        {
            var clone = (FileSystemSource)CreateNew();

            // Copies the path strings into the new instance's own list, so later edits to either
            // list do not affect the other.
            foreach (string path in Paths) clone.Paths.Add(path);

            return clone;
        }

        public virtual string GetDisplayName()
        {
            // The path count is the only format argument, so the display text reports how many
            // entries there are, not their names.
            return string.Format(LocalizedStrings.GetText("DataSource.FilesAndFolders.FileNameString.FilesAndFolders"), Paths.Count);
        }

        public virtual string ElementName => "fileSystemSourceBase";

        public virtual void WriteXml(XmlTextWriter writer)
        {
            writer.WriteStartElement(ElementName);
            WriteProperties(writer);
            writer.WriteEndElement();
        }

        public virtual void ReadXml(XmlElement element)
        {
            if (element.LocalName != ElementName) throw new ArgumentException();

            // Paths are appended to whatever the list already holds, so reading twice into one
            // instance duplicates them.
            foreach (string value in ReadList("path", new XmlElementReader(element).GetOrAddChild("paths").Inner)) Paths.Add(value);
        }
    }
}
