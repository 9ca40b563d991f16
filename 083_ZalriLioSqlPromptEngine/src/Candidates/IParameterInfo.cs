/*
 * Typed info for a parameter, adding whether it is an output parameter.
 */
namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public interface IParameterInfo : ISqlTypedInfo
    {
        bool IsOutput { get; }
    }
}
