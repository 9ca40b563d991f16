// Stands in for ZalriLio.SIPFrameworkShared's Object Explorer node descriptors: what the studio
// side records of the node an add-in was started from (its connection, database, folder or
// object). Plain data, with only the members the add-in reads; the studio side would fill them.
using System.Xml.Serialization;

namespace ZalriLio.SIPFrameworkShared
{
    /// <summary>A node of the studio's Object Explorer tree and the connection it was reached through.</summary>
    [XmlInclude(typeof(ObjectExplorerDatabaseNodeDescriptor))]
    [XmlInclude(typeof(ObjectExplorerFolderNodeDescriptor))]
    [XmlInclude(typeof(ObjectExplorerObjectNodeDescriptor))]
    public abstract class ObjectExplorerNodeDescriptorBase
    {
        public ObjectExplorerConnection Connection { get; set; }
    }

    /// <summary>A database node, or a node under one.</summary>
    public class ObjectExplorerDatabaseNodeDescriptor : ObjectExplorerNodeDescriptorBase
    {
        public string DatabaseName { get; set; }
    }

    /// <summary>A folder under a database node ("Tables", "Views", "Programmability"...).</summary>
    public class ObjectExplorerFolderNodeDescriptor : ObjectExplorerDatabaseNodeDescriptor
    {
        public string Folder { get; set; }
    }

    /// <summary>One object of a database.</summary>
    public class ObjectExplorerObjectNodeDescriptor : ObjectExplorerDatabaseNodeDescriptor
    {
        public ObjectExplorerDatabaseObject DatabaseObject { get; set; }
    }

    /// <summary>The object of an object node: its type as the studio names it ("Table", "Role_Role"...),
    /// schema (null where the studio gives none) and name.</summary>
    public class ObjectExplorerDatabaseObject
    {
        public string Type { get; set; }
        public string Schema { get; set; }
        public string Name { get; set; }
    }

    /// <summary>The connection of the studio's Object Explorer the node belongs to.</summary>
    public class ObjectExplorerConnection
    {
        public string ServerName { get; set; }
        public string UserName { get; set; }
        public string Password { get; set; }
        public bool IntegratedSecurity { get; set; }
        public string ConnectionString { get; set; }
    }
}
