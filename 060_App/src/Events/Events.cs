/*
 * Delegates for item, selection and message callbacks, plus a Level enum numbered 1 to 4, so
 * default(Level), which is 0, matches no member.
 */
namespace Events
{
    internal delegate void ItemHandler(object sender, EventArgs20 e);

    internal delegate void SelectionHandler(object sender, EventArgs23 e);

    internal delegate void MessageHandler(string message);

    internal enum Level : int
    {
        Value0 = 1,
        Value1 = 2,
        Value2 = 3,
        Value3 = 4,
    }
}
