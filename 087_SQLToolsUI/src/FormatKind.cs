/// <summary>
/// The kind of an HtmlSegment's text; segments are Normal unless set otherwise.
/// </summary>
internal enum FormatKind
{
    Normal
}
