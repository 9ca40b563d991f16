namespace ZalriLio.DalbeBex.Engine
{
    /// <summary>
    /// The strings used to describe what is being processed
    /// </summary>
    /// <remarks>
    /// These don't appear as literals in the DBPopulator as they are considered string resources
    /// </remarks>
    [Attributes.DoNotDocument("This is a collection of resource strings")]
    static class DBPopulationStrings
    {
        /// <summary>
        /// Reading assemblies
        /// </summary>
        public const string assemblies = "Reading assemblies";
        /// <summary>
        /// Reading asymmetric keys
        /// </summary>
        public const string asymmetric_keys = "Reading asymmetric keys";
        /// <summary>
        /// Reading certificates
        /// </summary>
        public const string certificates = "Reading certificates";
        /// <summary>
        /// Reading constraints
        /// </summary>
        public const string constraints = "Reading constraints";
        /// <summary>
        /// Reading contracts
        /// </summary>
        public const string contracts = "Reading contracts";
        /// <summary>
        /// Reading DDL triggers
        /// </summary>
        public const string DDL_triggers = "Reading DDL triggers";
        /// <summary>
        /// Reading defaults
        /// </summary>
        public const string defaults = "Reading defaults";
        /// <summary>
        /// Reading event notifications
        /// </summary>
        public const string event_notifications = "Reading event notifications";
        /// <summary>
        /// Reading extended properties
        /// </summary>
        public const string extended_properties = "Reading extended properties";
        /// <summary>
        /// Reading foreign keys
        /// </summary>
        public const string foreign_keys = "Reading foreign keys";
        /// <summary>
        /// Reading full text information
        /// </summary>
        public const string full_text_information = "Reading full text information";
        /// <summary>
        /// Reading functions
        /// </summary>
        public const string functions = "Reading functions";
        /// <summary>
        /// Reading indexes
        /// </summary>
        public const string indexes = "Reading indexes";
        /// <summary>
        /// Reading message types
        /// </summary>
        public const string message_types = "Reading message types";
        /// <summary>
        /// Reading object names
        /// </summary>
        public const string object_names = "Reading object names";
        /// <summary>
        /// Reading object text
        /// </summary>
        public const string object_text = "Reading object text";
        /// <summary>
        /// Reading parameters
        /// </summary>
        public const string parameters = "Reading parameters";
        /// <summary>
        /// Reading partition functions
        /// </summary>
        public const string partition_functions = "Reading partition functions";
        /// <summary>
        /// Reading partition schemes
        /// </summary>
        public const string partition_schemes = "Reading partition schemes";
        /// <summary>
        /// Reading permissions
        /// </summary>
        public const string permissions = "Reading permissions";
        /// <summary>
        /// Reading queues
        /// </summary>
        public const string queues = "Reading queues";
        /// <summary>
        /// Reading roles
        /// </summary>
        public const string roles = "Reading roles";
        /// <summary>
        /// Reading routes
        /// </summary>
        public const string routes = "Reading routes";
        /// <summary>
        /// Reading rules
        /// </summary>
        public const string rules = "Reading rules";
        /// <summary>
        /// Reading services
        /// </summary>
        public const string services = "Reading services";
        /// <summary>
        /// Reading service bindings
        /// </summary>
        public const string service_bindings = "Reading service bindings";
        /// <summary>
        /// Reading service contracts
        /// </summary>
        public const string service_contracts = "Reading service contracts";
        /// <summary>
        /// Reading stored procedures
        /// </summary>
        public const string stored_procedures = "Reading stored procedures";
        /// <summary>
        /// Reading symmetric keys
        /// </summary>
        public const string symmetric_keys = "Reading symmetric keys";
        /// <summary>
        /// Reading synonyms
        /// </summary>
        public const string synonyms = "Reading synonyms";
        /// <summary>
        /// Reading columns
        /// </summary>
        public const string columns = "Reading columns";
        /// <summary>
        /// Reading tables
        /// </summary>
        public const string tables = "Reading tables";
        /// <summary>
        /// Reading triggers
        /// </summary>
        public const string triggers = "Reading triggers";
        /// <summary>
        /// Reading UDT dependencies
        /// </summary>
        public const string UDT_dependencies = "Reading UDT dependencies";
        /// <summary>
        /// Reading user defined types
        /// </summary>
        public const string UDTs = "Reading user defined types";
        /// <summary>
        /// Reading users
        /// </summary>
        public const string users = "Reading users";
        /// <summary>
        /// Reading views
        /// </summary>
        public const string views = "Reading views";
        /// <summary>
        /// Reading XML schema collection dependencies
        /// </summary>
        public const string XML_schema_collection_dependencies = "Reading XML schema collection dependencies";
        /// <summary>
        /// Reading XML schema collections
        /// </summary>
        public const string XML_schema_collections = "Reading XML schema collections";

        /// <summary>
        /// Calculating dependencies
        /// </summary>
        public const string Calculating_dependencies = "Calculating dependencies";

        /// <summary>
        /// Pre 2005 SQL Server
        /// </summary>
        public const string Pre2005SQLServer = "SQL Server 2000 databases and earlier are not supported.";
        /// <summary>
        /// Reading full text stoplists
        /// </summary>
        public const string full_text_stoplists = "Reading full text stoplists";
        /// <summary>
        /// Reading full text stopwords
        /// </summary>
        public const string full_text_stopwords = "Reading full text stopwords";
        /// <summary>
        /// Reading dependencies
        /// </summary>
        public const string dependencies = "Reading dependencies";
        /// <summary>
        /// Reading search property lists
        /// </summary>
        public const string searchPropertyLists = "Reading search property lists";
    }
}
