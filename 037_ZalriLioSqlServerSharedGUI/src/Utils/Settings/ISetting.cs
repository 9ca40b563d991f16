/*
 * Wraps one setting value of type T that callers can read and write.
 */
namespace ZalriLio.SqlServer.SharedGUI.Utils.Settings
{
    public interface ISetting<T>
    {
        T Value { get; set; }
    }
}
