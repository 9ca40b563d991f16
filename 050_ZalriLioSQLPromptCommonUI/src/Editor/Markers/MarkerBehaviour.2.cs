/*
 * Combinable flags, so LeftTrack | RightTrack is 3, and the value 0 has no name.
 */
using System;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    [Flags]
    public enum MarkerBehaviour
    {
        LeftTrack = 1,
        RightTrack = 2,
        DontDeleteIfZeroLength = 4
    }
}
