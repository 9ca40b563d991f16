using ZalriLio.SQLSourceControl.Engine.Model.Comparison;

namespace ZalriLio.SQLSourceControl.UI.Services.Events
{
    /// <summary>
    /// Sent when the database the studio's selection points at changes; listeners read the current
    /// database again.
    /// </summary>
    public class DatabaseContextChangedEvent
    {
        public DatabaseContextChangedEvent()
        {
        }

        /// <summary>
        /// Either database is null when that selection was not a database node.
        /// </summary>
        public DatabaseContextChangedEvent(IDatabaseConnection newDatabase, IDatabaseConnection previousDatabase)
        {
            NewDatabase = newDatabase;
            PreviousDatabase = previousDatabase;
        }

        public IDatabaseConnection NewDatabase { get; }

        public IDatabaseConnection PreviousDatabase { get; }
    }
}
