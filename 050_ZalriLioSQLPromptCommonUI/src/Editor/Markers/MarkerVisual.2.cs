/*
 * Two marker drawing styles, Fill as 0 and Border as 1.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Editor.Markers
{
    public enum MarkerVisual
    {
        Fill,
        Border
    }
}
