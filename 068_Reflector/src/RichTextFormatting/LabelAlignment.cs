namespace RichTextFormatting
{
    /// <summary>
    /// How a LabelFormat2 run is aligned in FormattedLabel. Written for this build from its callers
    /// (LabelFormat2, FormattedLabel, HTMLLabel; no file held it), under the names they call:
    /// const_0 leaves the paragraph's alignment as it is, const_1 is left, const_2 centre, const_3 right.
    /// </summary>
    internal enum LabelAlignment
    {
        const_0,
        const_1,
        const_2,
        const_3
    }
}
