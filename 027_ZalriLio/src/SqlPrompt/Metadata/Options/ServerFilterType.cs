/*
 * Three modes for which databases get suggestions loaded. The System.ComponentModel Description
 * attribute on each mode holds its explanatory text.
 */
using System.ComponentModel;
using ZalriLio.SQLPrompt.Utilities;

namespace ZalriLio.SqlPrompt.Metadata.Options
{
    [DoNotObfuscateType]
    public enum ServerFilterType
    {
        [Description("Load suggestions for all databases")]
        NoFilter,
        [Description("Don't load suggestions for certain databases")]
        Exclude,
        [Description("Only load suggestions for certain databases")]
        Include
    }
}
