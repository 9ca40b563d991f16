namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers {
    /// <summary>
    /// Fill is zero, so it is the default visual.
    /// </summary>
    public enum MarkerVisual {
        /// <summary>
        ///     A visual which will color the marker's text.
        /// </summary>
        Fill,

        /// <summary>
        ///     A visual which will draw a box around the marker's text.
        /// </summary>
        Border
    }
}
