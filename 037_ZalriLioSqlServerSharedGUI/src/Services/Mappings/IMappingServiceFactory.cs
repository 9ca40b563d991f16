/*
 * Supplies an IMappingsService instance to its callers.
 */
namespace ZalriLio.SqlServer.SharedGUI.Services.Mappings
{
    public interface IMappingServiceFactory
    {
        IMappingsService GetMappingsService();
    }
}
