/*
 * Supplies the OpenXml stylesheet indexes for the default, custom date-time and date cell styles.
 */
using DocumentFormat.OpenXml;

namespace ZalriLio.SQLPrompt.CommonUI.Excel {
    internal interface ICustomStylesheetFactory {
        UInt32Value DefaultStyleIndex {
            get;
        }

        UInt32Value CustomDateTimeStyleIndex {
            get;
        }

        UInt32Value DateStyleIndex {
            get;
        }
    }
}
