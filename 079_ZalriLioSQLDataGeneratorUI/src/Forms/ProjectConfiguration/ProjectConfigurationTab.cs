/*
 * Names three project configuration tabs: Database, Scripts and Options.
 */
namespace ZalriLio.SQLDataGenerator.UI.Forms.ProjectConfiguration
{
    public enum ProjectConfigurationTab
    {
        Database,
        Scripts,
        Options,
    }
}
