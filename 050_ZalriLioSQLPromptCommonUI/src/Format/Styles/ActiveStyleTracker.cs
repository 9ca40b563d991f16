using Format.Engine.Loader;
using ZalriLio.SqlPrompt.Options.UI;

namespace Format.Engine.Styles
{
    /// <summary>
    /// Keeps the style that formatting uses now: the one it starts with until the style menu
    /// (SetActiveStyleCommand) sets another. Given the add-in's options, the active style is the
    /// one their FormatterActiveStyleName names (the name the styles window and the Styles page
    /// set), found among the styles folder's styles; the style menu sets that name. Written from
    /// the callers.
    /// </summary>
    public sealed class ActiveStyleTracker : IActiveStyleTracker
    {
        private readonly UIOptions m_Options;
        private readonly StylesManager m_Styles;
        private FormattingStyle m_ActiveStyle;

        public ActiveStyleTracker(FormattingStyle activeStyle)
        {
            m_ActiveStyle = activeStyle;
        }

        public ActiveStyleTracker(FormattingStyle activeStyle, UIOptions options, StylesManager styles) : this(activeStyle)
        {
            m_Options = options;
            m_Styles = styles;
        }

        public FormattingStyle GetActiveStyle()
        {
            var name = m_Options?.FormatterActiveStyleName;
            if (name == null || name == m_ActiveStyle.Name)
                return m_ActiveStyle;
            // A name no style has any more (its file deleted) leaves the style formatting had.
            var layout = m_Styles.GetStyle(name);
            if (layout != null)
                m_ActiveStyle = new FormattingStyle(System.Guid.Empty, name, layout, layout.IsEmbeddedStyle ? StyleSource.BuiltIn : StyleSource.User, StyleStatus.Private);
            return m_ActiveStyle;
        }

        public void SetActiveStyle(FormattingStyle style)
        {
            m_ActiveStyle = style;
            if (m_Options != null)
                m_Options.FormatterActiveStyleName = style.Name;
        }
    }
}
