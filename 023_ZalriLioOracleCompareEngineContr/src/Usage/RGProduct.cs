/*
 * Two product identifiers used within the usage namespace.
 */
namespace ZalriLio.Oracle.Compare.EngineController.Shared.Usage
{
    public enum RGProduct
    {
        SourceControlForOracle,
        OracleCompare
    }
}
