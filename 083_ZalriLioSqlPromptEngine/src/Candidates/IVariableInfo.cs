/*
 * Typed info for a variable, adding whether it is scalar, cursor or table.
 */
namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public interface IVariableInfo : ISqlTypedInfo
    {
        VariableType VariableType { get; }
    }
}
