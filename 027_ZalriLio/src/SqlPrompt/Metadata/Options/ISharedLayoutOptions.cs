/*
 * A COM-visible subset of layout settings covering casing, comma placement and tabs. Its members
 * match ILayoutOptions by name and type, though it does not derive from it. A caller holding one
 * interface cannot use it as the other without a cast.
 */
using System.Runtime.InteropServices;

namespace ZalriLio.SqlPrompt.Metadata.Options
{
    [ComVisible(true)]
    public interface ISharedLayoutOptions
    {
        #region Sql capitalization

        AutoCasingBehaviour ReservedWordsCasing { get; set; }
        AutoCasingBehaviour BuiltInFunctionCasing { get; set; }
        AutoCasingBehaviour BuiltInDataTypeCasing { get; set; }
        AutoCasingBehaviour GlobalVariableCasing { get; set; }
        bool UseObjectDefinitionCase { get; set; }

        /// <summary>
        /// Line formatting
        /// </summary>
        bool CommasAtStart { get; set; }
        bool MultilineAlignCommasWithStatements { get; set; }
        bool MultilineSpacesAfterCommas { get; set; }

        TabIndentingBehaviour TabIndentingBehaviour { get; set; }
        int TabSize { get; set; }
        #endregion
    }
}
