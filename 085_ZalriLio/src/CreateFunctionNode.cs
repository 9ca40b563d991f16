/*
 * Supplies the parameters and table-valued return variable declared by a CREATE FUNCTION node as
 * scope candidates. The Candidates getter builds the list on first read by scanning the node's
 * direct children, then returns that same list on later reads, so children attached afterwards are
 * not picked up. Parameters come from CreateProcedureParamDefinition.ParameterCandidate, and the
 * return variable becomes a TableValuedVariableCandidate whose columns come from
 * DeclareColumnDefinitionNode descendants.
 */
using ZalriLio.SqlPrompt.Engine;
using ZalriLio.SqlPrompt.Metadata;
using ZalriLio.SqlPrompt.Metadata.Candidates;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Parser;
using ZalriLio.SqlPrompt.Parser.CustomNodes;
using ZalriLio.SqlPrompt.Parser.CustomNonterminalNodes;
using ZalriLio.SqlPrompt.Parser.Parser_Candidates;

class CreateFunctionNode : NonTerminalNode, IScopeContributor
{
    private CandidateMultiList<ICandidate> parameters;

    public CreateFunctionNode(int nt, ITreeNode parent, int parentState, SqlGrammar grammar)
        : base(nt, parent, parentState, grammar)
    {

    }

    private void ConstructCandidates()
    {
        parameters = new CandidateMultiList<ICandidate>();
        // Children are linked from LastChild through Sibling, so they are visited and added in
        // reverse source order.
        for (var child = LastChild; child != null; child = child.Sibling)
        {
            if (child.IsNamed("createfunctionparameterdef"))
            {
                // A child with this name that is not a CreateProcedureParamDefinition throws
                // InvalidCastException here.
                var parameterDef = (CreateProcedureParamDefinition)child;
                var parameter = parameterDef.ParameterCandidate;
                if (parameter != null)
                    parameters.Add((parameter as ICandidate).Name, parameter);
            }
            if (child.IsNamed("returnvariable") && child.LastChild != null && child.LastChild.LastChild != null)
            {
                var variableRoot = child.LastChild;
                if (variableRoot != null)
                {
                    // Sibling of the last child is the node just before it in source order; its
                    // text is handed to the candidate.
                    var rawText = variableRoot.Sibling.ToString();
                    var candidate = new TableValuedVariableCandidate(rawText);
                    // Walk yields variableRoot itself if it matches, then every matching
                    // descendant depth-first.
                    foreach (var columnDefinition in variableRoot.Walk<DeclareColumnDefinitionNode>())
                    {
                        var column = columnDefinition.GetColumn(candidate);
                        if (column != null)
                            candidate.AddColumn(column);
                    } 
                    parameters.Add(candidate.Name, candidate);
                }
            }
        }
    }

    public ICandidateCollection Candidates {
        get
        {
            // A null field means the list has not been built yet.
            if (parameters == null)
                ConstructCandidates();
            return parameters;
        }
    }

    public bool HasCandidatesOfType(SqlPromptObjectType type)
    {
        return type == SqlPromptObjectType.Parameter || type == SqlPromptObjectType.TableValuedLocalVariable;
    }
}
