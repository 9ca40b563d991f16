/*
 * Icon colors for mapping sources and targets. Under high contrast they use the foreground colors,
 * otherwise the background colors, and the setting is checked again on each read.
 */
using System.Windows.Forms;
using System.Windows.Media;
using ZalriLio.SqlServer.SharedGUI.Styles;

namespace ZalriLio.SqlServer.SharedGUI.Dialogs.Mappings.Styles
{
    public static class MappingsColors
    {
        public static Color SourceIcon
        {
            get {return SystemInformation.HighContrast? WpfProjectColors.SourceForeColor : WpfProjectColors.SourceBackColor;}
        }

        public static Color TargetIcon
        {
            get { return SystemInformation.HighContrast ? WpfProjectColors.TargetForeColor : WpfProjectColors.TargetBackColor; }
        }
    }
}
