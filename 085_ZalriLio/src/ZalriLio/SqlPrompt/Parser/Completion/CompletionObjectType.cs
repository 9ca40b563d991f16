/*
 * Integer codes that tell apart the kinds of database object a completion can name, from databases
 * down to columns.
 */
namespace ZalriLio.SqlPrompt.Parser.Completion
{
    public static class CompletionObjectType
    {
		public const int Database = 0;
		public const int Schema = 1;
		public const int Table = 2;
		public const int View = 3;
		public const int TableValuedFunction = 4;
		public const int ScalarFunction = 5;
		public const int Column = 6;
    }
}
