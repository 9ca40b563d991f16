using System.Linq;
using Format.Engine.Styles.Loading;
using ZalriLio.SqlPrompt.Options.UI;

namespace Format.Engine.Styles
{
    /// <summary>
    /// Keeps the style that formatting uses now: the one it starts with until the style menu
    /// (SetActiveStyleCommand) sets another. Given the add-in's options, the active style is the
    /// one their FormatterActiveStyleName names (the name the styles window and the Styles page
    /// set), the styles source's own object (the one the style menu's entry holds); the style menu
    /// sets and saves that name. Written from the callers.
    /// </summary>
    public sealed class ActiveStyleTracker : IActiveStyleTracker
    {
        private readonly UIOptions m_Options;
        private readonly IStylesSource m_Styles;
        private FormattingStyle m_ActiveStyle;

        public ActiveStyleTracker(FormattingStyle activeStyle)
        {
            m_ActiveStyle = activeStyle;
        }

        public ActiveStyleTracker(FormattingStyle activeStyle, UIOptions options, IStylesSource styles) : this(activeStyle)
        {
            m_Options = options;
            m_Styles = styles;
        }

        public FormattingStyle GetActiveStyle()
        {
            var name = m_Options?.FormatterActiveStyleName;
            if (name == null)
                return m_ActiveStyle;
            // The chosen entry's style while the source lists it, else the named one (built-in first, as
            // StylesManager.GetStyle); a name no style has any more (its file deleted) leaves the style formatting had.
            var styles = m_Styles.GetStyles().Where(style => style.Name == name).ToList();
            if (!styles.Contains(m_ActiveStyle))
                m_ActiveStyle = styles.FirstOrDefault(style => style.Source == StyleSource.BuiltIn) ?? styles.FirstOrDefault() ?? m_ActiveStyle;
            return m_ActiveStyle;
        }

        public void SetActiveStyle(FormattingStyle style)
        {
            m_ActiveStyle = style;
            if (m_Options != null)
            {
                m_Options.FormatterActiveStyleName = style.Name;
                m_Options.SaveOptions();
            }
        }
    }
}
