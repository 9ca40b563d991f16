/*
 * Mutable source span whose start and end line and column are each read and written through a
 * paired getter and setter method, so callers can adjust any bound on its own.
 */
namespace Contracts
{
    using System.Runtime.CompilerServices;

    internal interface ISourceLocation
    {
        [SpecialName]
        int GetStartLine();
        [SpecialName]
        void SetStartLine(int value);
        [SpecialName]
        int GetStartColumn();
        [SpecialName]
        void SetStartColumn(int value);
        [SpecialName]
        int GetEndLine();
        [SpecialName]
        void SetEndLine(int value);
        [SpecialName]
        int GetEndColumn();
        [SpecialName]
        void SetEndColumn(int value);
    }
}
