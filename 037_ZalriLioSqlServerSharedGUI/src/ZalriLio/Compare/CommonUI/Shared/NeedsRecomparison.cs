namespace ZalriLio.Compare.CommonUI.Shared
{
    /// <summary>What the project's edits since its last comparison call for.</summary>
    public enum NeedsRecomparison
    {
        /// <summary>Nothing that the comparison results depend on has changed.</summary>
        NoRecomparisonNeeded,
        /// <summary>A data source or the comparison options changed.</summary>
        RecomparisonNeeded,
        /// <summary>Only the mappings made in the screens changed.</summary>
        UiMappingsChanged
    }
}
