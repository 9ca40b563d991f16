/*
 * Event data carrying one IDatabase, set once by the internal constructor and exposed read-only
 * through the Database property.
 */
using System;
using ZalriLio.DependencyViewer.Engine;

namespace Dependencies
{
    public class DatabaseEventArgs : EventArgs
    {
        private readonly IDatabase database;

        internal DatabaseEventArgs(IDatabase database)
        {
            this.database = database;
        }

        public IDatabase Database
        {
            get
            {
                return database;
            }
        }
    }
}
