using Dependencies;
using ZalriLio.DependencyViewer.Engine;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.Util;
using System;
using System.IO;
using System.Resources;
using System.Xml;

namespace DependencyViewer
{
	using IDatabase = ZalriLio.DependencyViewer.Engine.IDatabase;
    internal class DependencyViewerReport : ReportBase
    {
        /// <summary>
        /// Resource keys looked up through resourceManager for localized texts.
        /// </summary>
        private const string MSG_COMMENT = "MSG_COMMENT";
        private const string MSG_COPYRIGHT = "MSG_COPYRIGHT";
        private const string MSG_WINDOWSAUTHENTICATION = "MSG_WINDOWSAUTHENTICATION";
        private const string MSG_SQLSERVERAUTHENTICATION = "MSG_SQLSERVERAUTHENTICATION";
        private const string MSG_NOTAPPLICABLE = "MSG_NOTAPPLICABLE";
        /// <summary>
        /// Element names of the report. The writing code passes the same text as literals rather
        /// than these constants, so the two must stay equal.
        /// </summary>
        private const string ReportElement = "DependencyViewerReport";
        private const string CreationDate = "CreationDate";
        private const string CreationTime = "CreationTime";
        private const string Comment = "Comment";
        private const string Copyright = "Copyright";
        private const string SqlServerInstance = "SqlServerInstance";
        private const string Name = "Name";
        private const string Version = "Version";
        private const string IsCaseSensitive = "IsCaseSensitive";
        private const string Database = "Database";
        private const string AuthenticationMode = "AuthenticationMode";
        private const string Username = "Username";
        private const string Object = "Object";
        private const string Type = "Type";
        private const string Uses = "Uses";
        private const string UsedBy = "UsedBy";
        private const string UnresolvedObject = "UnresolvedObject";
        /// <summary>
        /// Assigned once in the static constructor.
        /// </summary>
        private static readonly ResourceManager resourceManager;
        /// <summary>
        /// When true, WriteObject calls SortItems on each object's incoming and outgoing
        /// collections before writing them.
        /// </summary>
        private bool sortDependencies;
        public bool SortDependencies
        {
            get
            {
                return this.sortDependencies;
            }
            set
            {
                this.sortDependencies = value;
            }
        }
        /// <summary>
        /// Raised for every object that IsExcluded checks, including each reference in the Uses and
        /// UsedBy lists, so one object can be reported to handlers many times.
        /// </summary>
        public override event ReportHandler ReportingObject;
        public override void WriteXml(DependencyViewerEngine engine, XmlWriter writer)
        {
            writer.WriteStartElement("DependencyViewerReport");
            // One DateTime.Now reading, so the date and time elements come from the same instant.
            DateTime now = DateTime.Now;
            writer.WriteElementString("CreationDate", now.ToLongDateString());
            writer.WriteElementString("CreationTime", now.ToLongTimeString());
            writer.WriteElementString("Comment", DependencyViewerReport.resourceManager.GetString("MSG_COMMENT"));
            writer.WriteElementString("Copyright", DependencyViewerReport.resourceManager.GetString("MSG_COPYRIGHT"));
            foreach (IServer server in engine.Network.Servers)
            {
                this.WriteServer(server, writer);
            }
            writer.WriteEndElement();
        }
        public override void WriteText(DependencyViewerEngine engine, TextWriter writer)
        {
            XmlTextWriter xmlTextWriter = new XmlTextWriter(writer);
            xmlTextWriter.Formatting = Formatting.Indented;
            this.WriteXml(engine, xmlTextWriter);
        }
        private void WriteReference(IDependencyObject dependencyObject, XmlWriter writer)
        {
            // The element name marks unresolved references; its text is the server-qualified name.
            writer.WriteElementString((dependencyObject is UnresolvedReference) ? "UnresolvedObject" : "Object", dependencyObject.ServerQualifiedName);
        }
        private void WriteObject(IDependencyObject dependencyObject, XmlWriter writer)
        {
            writer.WriteStartElement("Object");
            writer.WriteElementString("Name", dependencyObject.ServerQualifiedName);
            writer.WriteElementString("Type", ObjectTypeLabels.GetDependencyViewerLabel(dependencyObject.ObjectType));
            DependencyCollection dependencies = dependencyObject.OutgoingDependencies;
            // The Uses element is written whenever the collection is non-empty, even if every
            // entry is then excluded and the element ends up empty.
            if (dependencies.Count > 0)
            {
                writer.WriteStartElement("Uses");
                if (this.SortDependencies)
                {
                    dependencies.SortItems();
                }
                foreach (IDependency outgoing in dependencies)
                {
                    // Filtering references with the same IsExcluded removes links to objects that
                    // are left out of the report.
                    if (!this.IsExcluded(outgoing.Target))
                    {
                        this.WriteReference(outgoing.Target, writer);
                    }
                }
                writer.WriteEndElement();
            }
            dependencies = dependencyObject.IncomingDependencies;
            if (dependencies.Count > 0)
            {
                writer.WriteStartElement("UsedBy");
                if (this.SortDependencies)
                {
                    dependencies.SortItems();
                }
                foreach (IDependency incoming in dependencies)
                {
                    if (!this.IsExcluded(incoming.Source))
                    {
                        this.WriteReference(incoming.Source, writer);
                    }
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }
        private bool IsExcluded(IDependencyObject dependencyObject)
        {
            // The selection check comes first, so handlers are not raised for unselected objects
            // while IncludeOnlySelected is true.
            if (this.IncludeOnlySelected && !dependencyObject.IsSelected)
            {
                return true;
            }
            if (this.ReportingObject != null)
            {
                // A fresh args object is made on each call, with Cancel starting false.
                ObjectReportingEventArgs eventArgs = new ObjectReportingEventArgs(dependencyObject);
                // Every handler receives the same args object, so a later handler can set Cancel
                // back to false after an earlier one set it true.
                this.ReportingObject(this, eventArgs);
                if (eventArgs.Cancel)
                {
                    return true;
                }
            }
            return false;
        }
        [DoNotCaptureVariables]
        private void WriteDatabase(IDatabase database, XmlWriter writer)
        {
            writer.WriteStartElement("Database");
            writer.WriteElementString("Name", database.Name);
            LiveDatabaseSource liveDatabaseSource = database.LiveDatabaseSource;
            // Integrated security gets the Windows authentication label; otherwise the SQL Server
            // label is used.
            writer.WriteElementString("AuthenticationMode", DependencyViewerReport.resourceManager.GetString(liveDatabaseSource.IntegratedSecurity ? "MSG_WINDOWSAUTHENTICATION" : "MSG_SQLSERVERAUTHENTICATION"));
            // The user name is written only for SQL authentication; integrated security writes the
            // not-applicable text instead.
            writer.WriteElementString("Username", liveDatabaseSource.IntegratedSecurity ? DependencyViewerReport.resourceManager.GetString("MSG_NOTAPPLICABLE") : liveDatabaseSource.UserName);
            // bool.ToString writes "True" or "False".
            writer.WriteElementString("IsCaseSensitive", database.IsCaseSensitive.ToString());
            foreach (IDependencyObject databaseObject in database.DatabaseObjects)
            {
                if (!this.IsExcluded(databaseObject))
                {
                    this.WriteObject(databaseObject, writer);
                }
            }
            writer.WriteEndElement();
        }
        private void WriteServer(IServer server, XmlWriter writer)
        {
            writer.WriteStartElement("SqlServerInstance");
            writer.WriteElementString("Name", server.Name);
            foreach (IDatabase database in server.Databases)
            {
                this.WriteDatabase(database, writer);
            }
            writer.WriteEndElement();
        }

        static DependencyViewerReport()
        {
            DependencyViewerReport.resourceManager = ResourceManagerFactory.CreateResourceManager(typeof(DependencyViewerReport));
        }
    }
}
