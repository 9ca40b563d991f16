using System;

namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers {
    /// <summary>
    /// Flags with power-of-two values, so LeftTrack | RightTrack (3) makes the span expand on both
    /// sides.
    /// </summary>
    [Flags]
    public enum MarkerBehaviour {
        LeftTrack = 1, // LeftTrack - When text is inserted immediately at the start of the span, the span expands to include the inserted text.
        RightTrack = 2, // RightTrack -  When text is inserted immediately at the end of the span, the span expands to include the inserted text.
        DontDeleteIfZeroLength = 4
    }
}
