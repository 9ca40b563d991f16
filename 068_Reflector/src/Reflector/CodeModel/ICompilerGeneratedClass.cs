/*
 * An internal interface exposing a single settable ConvertedIntoCode flag for the classes that
 * implement it.
 */
namespace Reflector.CodeModel
{
    internal interface ICompilerGeneratedClass
    {
        bool ConvertedIntoCode { get; set; }
    }
}
