namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    /// <summary>
    /// The class of the item an extended property belongs to, as the backup's sysxprops.class
    /// holds it (SQL Server's securable class numbers).
    /// </summary>
    internal enum ExtendedPropertyClasses : byte
    {
        DatabaseOrDatabasePrincipal = 4,
        Parameter = 2,
        Schema = 3,
        Assembly = 5,
        Type = 6,
        XmlSchemaCollection = 10,
        MessageType = 15,
        ServiceContract = 16,
        Service = 17,
        RemoteServiceBinding = 18,
        Route = 19,
        PartitionScheme = 20,
        PartitionFunction = 21,
        FullText = 23,
        SymmetricKey = 24,
        Certificate = 25,
        // read with the asymmetric keys query
        Contract = 26
    }
}
