using System.Windows.Media;
using ZalriLio.SqlServer.SharedGUI.Colors;

namespace ZalriLio.SqlServer.SharedGUI.Styles
{
    /// <summary>ProjectHeaderColors' source and target colours as WPF colours.</summary>
    public static class WpfProjectColors
    {
        public static Color SourceForeColor => ToWpf(ProjectHeaderColors.SourceForeColor);
        public static Color SourceBackColor => ToWpf(ProjectHeaderColors.SourceBackColor);
        public static Color TargetForeColor => ToWpf(ProjectHeaderColors.TargetForeColor);
        public static Color TargetBackColor => ToWpf(ProjectHeaderColors.TargetBackColor);

        private static Color ToWpf(System.Drawing.Color color) => Color.FromArgb(color.A, color.R, color.G, color.B);
    }
}
