using System;

namespace ZalriLio.SQLSourceControl.Engine.Model.MigrationBlocks
{
    /// <summary>
    /// The migration scripts are in a state that can't be committed (written from the callers).
    /// </summary>
    public class ScriptOutMigrationBlocksException : Exception
    {
        public ScriptOutMigrationBlocksException(string message) : base(message)
        {
        }
    }
}
