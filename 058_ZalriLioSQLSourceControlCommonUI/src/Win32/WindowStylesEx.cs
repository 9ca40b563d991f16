/*
 * Flags enum of extended window styles over uint; its only member is the tool window bit, 0x80.
 */
using System;

namespace ZalriLio.SQLSourceControl.CommonUI.Win32;

[Flags]
internal enum WindowStylesEx : uint
{
    WS_EX_TOOLWINDOW = 0x00000080
}
