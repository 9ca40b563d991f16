/*
 * Names four display formats and a help source that returns content of a caller-chosen type for
 * each key.
 */
namespace ZalriLio.Shared.Controls.InteractiveHelp
{
    public enum DisplayFormat
    {
        Text,
        Html,
        Markdown,
        Rtf
    }

    public interface IHelpSource
    {
        T GetHelpContent<T>(string key);
    }
}
