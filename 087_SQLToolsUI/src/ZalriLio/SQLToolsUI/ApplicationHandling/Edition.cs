/*
 * Product edition states; Unknown is 0, so an unset value reads as Unknown.
 */
namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public enum Edition
    {
        Unknown = 0,
        Expired = 1,
        Trial = 256,
        Standard = 512,
        Professional = 768
    }
}
