namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    /// <summary>
    /// A stored procedure candidate, from the database or scripted in the editor; its parameters
    /// come through <see cref="IParameterHolderInfo"/>.
    /// </summary>
    public interface IStoredProcedureInfo : IParameterHolderInfo
    {
    }
}
