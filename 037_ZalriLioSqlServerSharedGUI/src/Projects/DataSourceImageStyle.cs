using System;
using ZalriLio.Shared.Controls;

namespace ZalriLio.SqlServer.SharedGUI.Projects
{
    /// <summary>
    /// A set of flags used to specify how a data source is shown
    /// </summary>
    [Flags]
    public enum DataSourceImageStyle
    {
        /// <summary>
        /// Combine one size with one type and mask to read each back. Size32 and TypeInactiveLeft
        /// are 0, so HasFlag is always true for them.
        /// </summary>
        ImageSizeFlags = 0x07,
        Size32 = 0x00,
        Size24 = 0x01,
        Size16 = 0x02,

        /// <summary>
        /// For example, 0x1A &amp; 0x38 = 0x18 (TypeRight) and 0x1A &amp; 0x07 = 0x02 (Size16).
        /// </summary>
        ImageTypeFlags = 0x38,
        TypeInactiveLeft = 0x00,
        TypeInactiveRight = 0x08,
        TypeLeft = 0x10,
        TypeRight = 0x18
    }

}
