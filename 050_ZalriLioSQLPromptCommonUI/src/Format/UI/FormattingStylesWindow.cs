using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Format.Engine.Loader;

namespace Format.UI
{
    /// <summary>
    /// Written from the callers (the Styles options page, ShowFormatStylesOptionsCommand): the
    /// formatting styles window in its plainest form. It lists the styles 009's StylesManager
    /// finds in the styles folder (user styles, then built-in) and makes the one picked the
    /// active style; the callers read ActiveStyleName after the dialog closes whatever the
    /// outcome, so Cancel leaves it as it came in. The style editor and preview of the current
    /// query are in no file.
    /// </summary>
    public class FormattingStylesWindow : Window
    {
        public FormattingStylesWindow(string stylesFolder, string activeStyleName, string currentQuery)
        {
            ActiveStyleName = activeStyleName;
            Title = "Formatting styles";
            Width = 360;
            Height = 400;
            var styles = new ListBox { ItemsSource = new StylesManager(stylesFolder).GetStyles().Select(s => s.Name).ToList(), SelectedItem = activeStyleName };
            var ok = new Button { Content = "Set as active", IsDefault = true };
            ok.Click += (sender, e) =>
            {
                ActiveStyleName = styles.SelectedItem as string ?? ActiveStyleName;
                DialogResult = true;
            };
            var panel = new DockPanel();
            DockPanel.SetDock(ok, Dock.Bottom);
            panel.Children.Add(ok);
            panel.Children.Add(styles);
            Content = panel;
        }

        public string ActiveStyleName { get; private set; }
    }
}
