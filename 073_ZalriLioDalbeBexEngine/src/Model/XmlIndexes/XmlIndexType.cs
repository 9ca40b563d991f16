/*
 * The values run from Primary (0) to SecondarySelective (3) in declaration order.
 */
namespace ZalriLio.DalbeBex.Engine.Model.XmlIndexes
{
    public enum XmlIndexType
    {
        Primary,
        Secondary,
        Selective,
        SecondarySelective
    }
}
