/*
 * Supplies the parameters declared by a CREATE PROCEDURE node as scope candidates, building the
 * list lazily on the first Candidates read and returning that same list afterwards. Each parameter
 * child delegates to CreateProcedureParamDefinition.ParameterCandidate, and children with no
 * parameter name are skipped.
 */
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Parser;
using ZalriLio.SqlPrompt.Parser.CustomNodes;
using ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes;

class CreateProcedureNode : NonTerminalNode, IScopeContributor
{
    private CandidateMultiList<ICandidate> parameters;

    public CreateProcedureNode(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
        : base(nt, parent, parentState, grammar)
    {

    }

    private void ConstructCandidates()
    {
        parameters = new CandidateMultiList<ICandidate>();
        // Walks direct children from LastChild through Sibling, which is reverse source order.
        for (var child = LastChild; child != null; child = child.Sibling)
        {
            if (child.IsNamed("createprocedureparamdefinition"))
            {
                var parameterDef = (CreateProcedureParamDefinition)child;
                var parameter = parameterDef.ParameterCandidate;
                if (parameter != null)
                    parameters.Add((parameter as ICandidate).Name, parameter);
            }
        }
    }

    public ICandidateCollection Candidates
    {
        get
        {
            if (parameters == null)
                ConstructCandidates();
            return parameters;
        }
    }

    public bool HasCandidatesOfType(SqlPromptObjectType type)
    {
        // Only parameters are offered; unlike functions there is no table-valued return variable.
        return type == SqlPromptObjectType.Parameter;
    }
}
