/*
 * Source languages, with Unknown as 0, the default value, and Other for all remaining languages.
 */
namespace Contracts
{
    internal enum SourceLanguage
    {
        Unknown,
        CSharp,
        VisualBasic,
        FSharp,
        Cpp,
        Other
    }
}
