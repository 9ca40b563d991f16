/*
 * Abstract base for the point at which a restore stops.
 */
namespace ZalriLio.SQLBackup.Engine.Commands.Options
{
    public abstract class RestorePoint
    {
        protected RestorePoint()
        {
        }
    }
}
