/// <summary>
/// Maps numeric app domain, assembly and module IDs to names, and module IDs to MVIDs.
/// </summary>
internal interface INameResolver {
    string GetAppDomainName( ulong appDomainID );

    string GetAssemblyName( ulong assemblyID );

    string GetModuleName( ulong assemblyID, ulong moduleID );

    string GetModuleMVID( ulong assemblyID, ulong moduleID );
}
