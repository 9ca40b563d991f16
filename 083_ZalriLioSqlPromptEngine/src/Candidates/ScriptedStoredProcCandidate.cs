/*
 * Builds a stored procedure candidate from a syntax element of the user's script. The constructor
 * rejects any element whose type is not 153 or 154 and requires a name child of type 155. It marks
 * the candidate as system when Utils reports so, sets name and owner through InitName, and reads
 * parameters from the first child of type 157. Finally it hands itself to Parser.AddTempTables.
 */
using System;

using ZalriLio.SqlPrompt.Engine.Script;

using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Syntax;


namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public class ScriptedStoredProcCandidate : QualifiedScriptedCandidate, IStoredProcedureInfo, IParameterHolderInfo
    {
        private readonly System.Collections.Generic.IList<ICandidate> parameters;


        internal ScriptedStoredProcCandidate(SqlPromptEngine engine, AstPositionMap astMap, Element createFunction)
        {
            switch (createFunction.Type)
            {
                case 153:
                case 154:
                    break;
                default:
                    throw new ArgumentException(String.Format(ScriptedStoredProcCandidateResources.Err_InvalidElementType, createFunction.Type, createFunction.getText()));
            }

            ElementFinder menial = new ElementFinder();

            Element procNameElement = menial.GetFirstChildOfType(createFunction, 155);
            if (procNameElement == null) throw new ScriptedCandidateException(ScriptedStoredProcCandidateResources.Err_NoProcName);

            // Initialise name and owner based on the AST
            if (Utils.IsSystemObject(engine, astMap, procNameElement))
                this.IsSystem = true;

            // InitName reads name and owner from the first child of type 139 under the procedure
            // name element. It throws ScriptedCandidateException when that child is missing or the
            // name cannot be parsed.
            this.InitName(engine, procNameElement, 139);


            // Now get the parameter list going
            Utils plp = new Utils();
            this.parameters = plp.GetParams(engine, astMap, menial.GetFirstChildOfType(createFunction, 157));
            Parser.AddTempTables(engine, createFunction, this);
        }


        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.StoredProcedure; }
        }

        public System.Collections.Generic.IList<ICandidate> Parameters
        {
            get { return this.parameters; }
        }
    }
}
