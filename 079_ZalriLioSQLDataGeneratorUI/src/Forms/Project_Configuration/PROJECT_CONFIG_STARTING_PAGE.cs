/*
 * Enumerates the three possible starting pages: database, script and options.
 */
namespace ZalriLio.SQLDataGenerator.UI.Forms.Project_Configuration
{
    public enum PROJECT_CONFIG_STARTING_PAGE
    {
        DATABASE_PAGE,
        SCRIPT_PAGE,
        OPTIONS_PAGE
    }
}
