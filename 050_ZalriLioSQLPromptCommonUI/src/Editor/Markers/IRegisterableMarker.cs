namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers {
    /// <summary>
    ///     Some objects need to register a marker after it is added on to the text editor
    /// </summary>
    public interface IRegisterableMarker : ITextMarker {
        /// <summary>
        ///     The operation executed when marker registration is required
        /// </summary>
        /// <param name="markerContainer">The marker container that contains the markers</param>
        void RegisterMarker(IMarkerContainer markerContainer);
    }
}
