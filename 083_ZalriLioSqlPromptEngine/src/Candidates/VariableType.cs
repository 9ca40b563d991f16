/*
 * Lists the three kinds of variable: scalar, cursor and table.
 */
namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public enum VariableType
    {
        Scalar,
        Cursor,
        Table
    }
}
