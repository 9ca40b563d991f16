/*
 * Base for queryers that enumerate bindable objects for a table definition. It fixes one command
 * timeout of 60000, reported through GetTimeout, and offers GetSpecialReader as a hook that by
 * default returns the reader unchanged.
 */
using ZalriLio.DalbeBex.Engine.IO;
using ZalriLio.Shared.Utils;

namespace ZalriLio.DalbeBex.Engine.ReadFromBackup
{
    abstract internal class SCCTBComponentQueryer : DisposableBase
    {
        protected const int s_SqlCommandTimeout = 60000;

        internal static int GetTimeout() { return SCCTBComponentQueryer.s_SqlCommandTimeout; }

        internal virtual DatabaseHelperResultSet GetSpecialReader(DatabaseHelperResultSet reader)
        {
            return reader;
        }

        public abstract System.Collections.Generic.IEnumerable<IBindable> EnumObjects();
        public abstract TableDefinition TableDefinition
        {
            get;
        }
    }
}
