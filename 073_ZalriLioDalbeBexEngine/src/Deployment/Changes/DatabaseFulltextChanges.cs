/*
 * Holds two independent flags that stay false until set, and both may be true at once.
 */
namespace ZalriLio.DalbeBex.Engine.Deployment.Changes
{
    internal sealed class DatabaseFulltextChanges
    {
        public bool EnableFullText { get; set; }
        public bool DisableFullText { get; set; }
    }
}
