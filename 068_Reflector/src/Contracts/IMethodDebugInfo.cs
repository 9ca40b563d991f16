/*
 * Debug view of one method: IL offsets, code size, line numbers, breakpoints, source file and
 * location, scope and address ranges, locals and parameters, plus the IScopedMember it belongs to.
 */
namespace Contracts
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    internal interface IMethodDebugInfo
    {
        [SpecialName]
        IEnumerable<int> GetOffsets();
        [SpecialName]
        uint GetCodeSize();
        [SpecialName]
        IEnumerable<int> GetLineNumbers();
        [SpecialName]
        ISourceLocation GetLocation();
        [SpecialName]
        IEnumerable<int> GetBreakpoints();
        [SpecialName]
        string GetSourceFile();
        [SpecialName]
        IEnumerable<IAddressRange> GetScopeRanges();
        [SpecialName]
        IEnumerable<IAddressRange> GetAddressRanges();
        /// <summary>
        /// GetLocalVariables and the LocalVariables property return the same element type, so
        /// callers can read locals through either one.
        /// </summary>
        [SpecialName]
        IEnumerable<ILocalVariable> GetLocalVariables();
        IScopedMember Method { get; }
        IEnumerable<ILocalVariable> LocalVariables { get; }
        IEnumerable<IParameterInfo> Parameters { get; }
    }
}
