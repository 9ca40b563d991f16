/*
 * Secondary XML index kind; None is value 0 and the default.
 */
namespace ZalriLio.DalbeBex.Engine.Model.XmlIndexes
{
    public enum SecondaryType
    {
        None,
        Value,
        Path,
        Property
    }
}
