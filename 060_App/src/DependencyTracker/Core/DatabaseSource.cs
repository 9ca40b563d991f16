/*
 * Extends the SQL Server source with a database name, layering each operation on the base class.
 * The base handles the server, the credentials and the type check, and this class adds the
 * database. Because Type and ElementName are overridden, a database source never matches a plain
 * server source, and it reads and writes its own element name.
 */
using System;
using System.Xml;
using ZalriLio.SQLTools.UI.MyComparisonProjects.Util;

namespace DependencyTracker.Core
{
    internal class DatabaseSource : ServerSource, ISqlServerSource, IDataSource, IDatabaseSource
    {
        private string databaseName = string.Empty;

        public virtual string DatabaseName
        {
            get => databaseName;
            set => databaseName = value;
        }

        public override ProjectType Type => ProjectType.Database;

        public override bool IsSameSource(IDataSource other)
        {
            // The base check fails first on a type mismatch or on a differing server or
            // credentials. The database name is compared only after that, as exact text.
            if (!base.IsSameSource(other)) return false;

            var source = other as IDatabaseSource;

            if (!(other is IDatabaseSource)) throw new ArgumentException();

            if (source.DatabaseName != DatabaseName) return false;

            return true;
        }

        public override IDataSource Clone()
        {
            // base.Clone builds the instance through the overridden CreateNew, so this cast to
            // DatabaseSource holds.
            var clone = (DatabaseSource)base.Clone();

            clone.DatabaseName = DatabaseName;

            return clone;
        }

        public override string GetDisplayName()
        {
            // For example, server "srv1" and database "Sales" give "srv1.Sales".
            return $"{ServerName}.{databaseName}";
        }

        protected override ISqlServerSource CreateNew()
        {
            return new DatabaseSource();
        }

        public override string ElementName => "databaseSourceBase";

        protected override void WriteProperties(XmlTextWriter writer)
        {
            base.WriteProperties(writer);

            writer.WriteElementString("database", databaseName);
        }

        public override void ReadXml(XmlElement element)
        {
            base.ReadXml(element);

            var reader = new XmlElementReader(element);

            databaseName = reader.GetOrAddChild("database").Value;
        }
    }
}
