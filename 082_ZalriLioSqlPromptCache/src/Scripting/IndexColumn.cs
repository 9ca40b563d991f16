/*
 * Pairs a column with its index flags: whether it is included and whether it sorts descending.
 */
namespace ZalriLio.SqlPrompt.Cache.Scripting
{
    class IndexColumn
    {
        public Column Column { get; private set; }
        public bool Included { get; internal set; }
        public bool Descending { get; internal set; }

        public IndexColumn(Column column)
        {
            Column = column;
        }
    }
}
