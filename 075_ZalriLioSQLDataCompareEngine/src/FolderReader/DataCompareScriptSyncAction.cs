using ZalriLio.DalbeBex.Engine;
using ZalriLio.DalbeBex.Engine.ReadFromFolder;
using ZalriLio.DalbeBex.ASTParser;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader
{
    public sealed class DataCompareScriptSyncAction : ScriptSynchronizationAction
    {
        /// <summary>
        /// The empty string is passed for the base's third argument. Check and Execute do nothing,
        /// so the action only carries the database information and the file name.
        /// </summary>
        internal DataCompareScriptSyncAction(ScriptDatabaseInformation dbInfo, ZalriLio.DalbeBex.Engine.Options options, string filename) : base(dbInfo, options, "", filename) {}

        public override ObjectType DatabaseObjectType
        {
            get { return ObjectType.Unknown; }
        }

        public override void Check() {}

        public override void Execute() {}
    }
}
