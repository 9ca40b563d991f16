/*
 * Three dock size levels; High is 0, which is the enum's default value.
 */
namespace ZalriLio.SQLToolsUI.ApplicationHandling
{
    public enum DockSize
    {
        High,
        Medium,
        Low
    }
}
