namespace ZalriLio.SqlPrompt.Engine
{
    /// <summary>
    /// The numeric values are fixed and may be stored or exchanged, so existing members must never
    /// be renumbered.
    /// </summary>
    public enum SqlPromptObjectType
    {
        // ReSharper disable MemberHidesStaticFromOuterClass
        All = -1,

        // Sql Server database objects

        /// <summary>
        /// Refers to a table.
        /// </summary>
        Table = 0,
        /// <summary>
        /// Refers to a stored procedure.
        /// </summary>
        StoredProcedure = 1,

        /// <summary>
        /// Refers to a view.
        /// </summary>
        View = 2,
        
        /// <summary>
        /// Refers to a default.
        /// </summary>
        Default = 3,
        
        /// <summary>
        /// Refers to a full-text catalog.
        /// </summary>
        FullTextCatalog = 4,
        
        /// <summary>
        /// Refers to a function.
        /// </summary>
        Function = 5,
        
        /// <summary>
        /// Can be ignored. Intended for internal use only.
        /// </summary>
        BuiltInFunction = 6,
        
        /// <summary>
        /// Refers to a role.
        /// </summary>
        Role = 7,
        
        /// <summary>
        /// Refers to a rule.
        /// </summary>
        Rule = 8,
        
        /// <summary>
        /// Refers to a user.
        /// </summary>
        User = 9,
        
        /// <summary>
        /// Refers to a user-defined type.
        /// </summary>
        UserDefinedType = 10,
        
        /// <summary>
        /// Refers to a trigger.
        /// </summary>
        Trigger = 11,
        
        /// <summary>
        /// Refers to a database-level data definition language (DDL) trigger.
        /// </summary>
        DdlTrigger = 12,
        
        /// <summary>
        /// Refers to an assembly.
        /// </summary>
        Assembly = 13,

        /// <summary>
        /// Refers to a synonym.
        /// </summary>
        Synonym = 14,

        /// <summary>
        /// Refers to an XML schema collection.
        /// </summary>
        XmlSchemaCollection = 15,

        /// <summary>
        /// Refers to a Service Broker message type.
        /// </summary>
        MessageType = 16,

        /// <summary>
        /// Refers to a Service Broker contract.
        /// </summary>
        Contract = 17,

        /// <summary>
        /// Refers to a Service Broker queue.
        /// </summary>
        Queue = 18,

        /// <summary>
        /// Refers to a Service Broker service.
        /// </summary>
        Service = 19,

        /// <summary>
        /// Refers to a Service Broker route.
        /// </summary>
        Route = 20,

        /// <summary>
        /// Refers to a Service Broker event notification.
        /// </summary>
        EventNotification = 21,

        /// <summary>
        /// Refers to a partition scheme for a partitioned table or index.
        /// </summary>
        PartitionScheme = 22,

        /// <summary>
        /// Refers to a partition function for a partitioned table or index.
        /// </summary>
        PartitionFunction = 23,

        /// <summary>
        /// Refers to a column in a table, view (indexed or not), indexed view or function-valued.
        /// </summary>
        Column = 24,

        /// <summary>
        /// Refers to a schema
        /// </summary>
        Schema = 25,

        /// <summary>
        /// Refers to a Service Broker service binding.
        /// </summary>
        ServiceBinding = 26,

        /// <summary>
        /// Refers to a certificate.
        /// </summary>
        Certificate = 27,

        /// <summary>
        /// Refers to a symmetric key.
        /// </summary>
        SymmetricKey = 28,

        /// <summary>
        /// Refers to an asymmetric key.
        /// </summary>
        AsymmetricKey = 29,

        /// <summary>
        /// Refers to a file group
        /// </summary>
        FileGroup = 30,

        // Other objects (not natively supported by SQL Server)

        Variable = 31,
        /// <summary>
        /// Values from 31 onward are kinds the engine itself recognises rather than SQL Server
        /// objects.
        /// </summary>
        Cursor = 32,
        Parameter = 33,
        JoinCondition = 34,
        ReservedWord = 35,
        DataType = 36,

        /// <summary>
        /// Refers to a statement-level set option.
        /// </summary>
        SetOption = 37,
        Server = 38,
        LinkedServer = 39,
        Database = 40,
        Snippet = 41,
        ForeignKey = 42,
        Index = 43,
        CheckConstraint = 44,
        ColumnBoundDefault = 45,

        /// <summary>
        /// Refers to a common table expression (CTE).
        /// </summary>
        Cte = 46,

        /// <summary>
        /// Refers to a securable permission (i.e. EXECUTE), as used in GRANT, DENY, and REVOKE.
        /// </summary>
        Permission = 47,

        /// <summary>
        /// Refers to a SQL Server securable class (i.e. SERVER, DATABASE, SCHEMA, OBJECT)
        /// </summary>
        SecurableClass = 48,

        /// <summary>
        /// Unknown is the highest value, so any new kind must take a value that does not clash with
        /// it.
        /// </summary>
        Unknown = 49
        // ReSharper restore MemberHidesStaticFromOuterClass
    }
}
