/*
 * Lists SQL Server sign-in methods. NotSpecified comes first, so it is the zero default value.
 */
namespace ZalriLio.SqlPrompt.Metadata.Engine
{
    public enum AuthenticationMethod
    {
        NotSpecified,
        SqlPassword,
        ActiveDirectoryPassword,
        ActiveDirectoryIntegrated
    }
};
