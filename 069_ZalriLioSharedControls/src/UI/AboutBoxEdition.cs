using System;
using System.Windows.Forms;
using Microsoft.Win32;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Shared.Controls.UI
{
    /// <summary>
    /// Enum of possible editions for ZalriLio applications
    /// </summary>
    internal enum AboutBoxEdition
    {
        /// <summary>
        /// There is no edition available
        /// </summary>
        None = 0,

        /// <summary>
        /// This is an edition for an application where only one edition is available
        /// </summary>
        Default = None,

        /// <summary>
        /// This is a trial version of an application
        /// </summary>
        Trial,

        /// <summary>
        /// This is a version of an application where the license is not recognised
        /// </summary>
        Unknown,

        /// <summary>
        /// This is the Lite edition of an application
        /// </summary>
        Lite,

        /// <summary>
        /// This is the Standard edition of an application
        /// </summary>
        Standard,

        /// <summary>
        /// This is the Professional edition of an application
        /// </summary>
        Professional,

        /// <summary>
        /// Get the edition from the license
        /// </summary>
        FromLicense
    }
}
