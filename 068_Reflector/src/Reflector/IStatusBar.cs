/*
 * Status bar with settable text and a control collection.
 */
namespace Reflector
{
    public interface IStatusBar
    {
        string Text { get; set; }

        IControlCollection Controls { get; }
    }
}
