/*
 * Mutable pair of line and character indexes for a text location.
 */
using System;

namespace ZalriLio.Shared.Controls.TextBoxControls
{
    public struct TextPosition
    {
        public int Line;
        public int Char;
    }
}
