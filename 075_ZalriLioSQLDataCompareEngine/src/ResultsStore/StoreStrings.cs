/*
 * Holds constant text for the results store: progress messages for filtering and for both sorting
 * stages, a "Missing" label, and error messages for wrong store mode, invalid reader requests and
 * unsupported types.
 */
namespace ZalriLio.SQLDataCompare.Engine.ResultsStore
{
    internal static class StoreStrings
    {
        public const string MSG_FILTERING = "Filtering";
        public const string MSG_SORT1 = "Sorting stage 1 of 2";
        public const string MSG_SORT2 = "Sorting stage 2 of 2";

        public const string MISSING = "Missing";

        public const string ERR_NOT_WRITE = "Results store not in write mode.";
        public const string ERR_NOT_READ = "Results store not in read mode.";
        public const string ERR_INVALID_READER = "Request for invalid Reader";
        public const string ERR_TYPE_UNSUPPORTED = "Type unsupported";
    }
}
