/*
 * Source position record with a line, a column and a document string, alongside an integer Offset.
 */
namespace Contracts
{
    using System.Runtime.CompilerServices;

    internal interface ILineInfo
    {
        [SpecialName]
        int GetLine();
        int Offset { get; }
        [SpecialName]
        int GetColumn();
        [SpecialName]
        string GetDocument();
    }
}
