/*
 * Combinable history event flags; each member is a distinct bit and None is zero.
 */
using System;

namespace Reflector.Application.UserInterface.History
{
    [Flags]
    internal enum HistoryEventFlags
    {
        None = 0x0,
        NewDocument = 0x1,
        Back = 0x2,
        Forward = 0x4,
        ReturnToExistingTab = 0x8,
    }
}
