namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// A table variable: a table's columns under a variable's name and type.
    /// </summary>
    public interface ITableVariableInfo : ITableInfo, IVariableInfo
    {
    }
}
