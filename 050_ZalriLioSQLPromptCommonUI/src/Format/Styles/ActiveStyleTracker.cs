namespace Format.Engine.Styles
{
    /// <summary>
    /// Keeps the style that formatting uses now: the one it starts with until the style menu
    /// (SetActiveStyleCommand) sets another. Written from the callers.
    /// </summary>
    public sealed class ActiveStyleTracker : IActiveStyleTracker
    {
        private FormattingStyle m_ActiveStyle;

        public ActiveStyleTracker(FormattingStyle activeStyle)
        {
            m_ActiveStyle = activeStyle;
        }

        public FormattingStyle GetActiveStyle() => m_ActiveStyle;

        public void SetActiveStyle(FormattingStyle style) => m_ActiveStyle = style;
    }
}
