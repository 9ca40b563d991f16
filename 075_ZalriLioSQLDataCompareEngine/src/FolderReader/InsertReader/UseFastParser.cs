/*
 * Holds one static, writable flag, UseFastParser.ShallI, starting false.
 */
using ZalriLio.DalbeBex.Engine;

namespace ZalriLio.SQLDataCompare.Engine.FolderReader.InsertReader
{
    public static class UseFastParser
    {
        public static bool ShallI = false;
    }
}
