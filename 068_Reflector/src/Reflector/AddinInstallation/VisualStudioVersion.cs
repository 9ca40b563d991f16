/*
 * Lists the three Visual Studio versions the add-in installer addresses.
 */
namespace Reflector.AddinInstallation
{
    public enum VisualStudioVersion
    {
        VS2005,
        VS2008,
        VS2010,
    }
}
