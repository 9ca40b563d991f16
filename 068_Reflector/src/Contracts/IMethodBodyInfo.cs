/*
 * Method body summary: an optimization flag, entry point, local count, maximum stack depth, code
 * length, and an int-to-int dictionary named ConstructionIlOffset.
 */
namespace Contracts
{
    using System.Collections.Generic;
    using System.Runtime.CompilerServices;

    internal interface IMethodBodyInfo
    {
        [SpecialName]
        bool IsOptimized();
        [SpecialName]
        int GetEntryPoint();
        [SpecialName]
        int GetLocalCount();
        [SpecialName]
        int GetMaxStack();
        [SpecialName]
        int GetCodeLength();
        Dictionary<int, int> ConstructionIlOffset { get; }
    }
}
