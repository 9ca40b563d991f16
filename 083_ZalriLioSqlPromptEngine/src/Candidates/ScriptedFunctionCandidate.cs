using System;
using System.Collections.Generic;

using ZalriLio.SqlPrompt.Engine.Script;

using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Syntax.DataType;
using ZalriLio.DalbeBex.Engine;


namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    public class ScriptedFunctionCandidate : QualifiedScriptedCandidate, IFunctionInfo, IParameterHolderInfo
    {
        private FunctionType functionType;
        /// <summary>
        /// Filled by Utils.GetParams from the parameter list child.
        /// </summary>
        private IList<ICandidate> parameters;

        /// <summary>
        /// The result columns from the function.  Only valid for TableFunction and InlineTableFunction.
        /// </summary>
        private IList<ICandidate> returnColumns;

        /// <summary>
        /// The scalar value the function returns.  Only valid for ScalarFunction.
        /// </summary>
        private string returnParameter;


        internal ScriptedFunctionCandidate(SqlPromptEngine engine, AstPositionMap astMap, Element createFunction)
        {
            // Only the two accepted statement kinds get past this check; anything else throws
            // ArgumentException with the element's type and text.
            switch (createFunction.Type)
            {
                case 167:
                case 168:
                    break;
                default:
                    throw new ArgumentException(String.Format(ScriptedFunctionCandidateResources.Err_InvalidElementType, createFunction.Type, createFunction.getText()));
            }

            ElementFinder menial = new ElementFinder();

            Element functionNameElement = menial.GetFirstChildOfType(createFunction, 169);
            if (functionNameElement == null) throw new ScriptedCandidateException(ScriptedFunctionCandidateResources.Err_NoFunctionName);

            // Initialise name and owner based on the AST
            if (Utils.IsSystemObject(engine, astMap, functionNameElement))
                this.IsSystem = true;

            // The name must be set before parsing the parameters and return definition, which pass
            // this candidate on and may read its name.
            this.InitName(engine, functionNameElement, 139);


            // Now get the parameter list going
            Utils plp = new Utils();
            this.parameters = plp.GetParams(engine, astMap, menial.GetFirstChildOfType(createFunction, 157));

            // Parse the function definition: the return type and the returned columns
            parseFunctionDef(engine, astMap, createFunction);

            // Keeps ReturnColumns non-null for scalar functions.
            if (this.returnColumns == null)
            {
                this.returnColumns = new List<ICandidate>(0);
            }
            // Runs last, once the name, parameters and columns are all in place.
            Parser.AddTempTables(engine, createFunction, this);
        }


        /// <summary>
        /// Parse the function definition (unpack return type, returned columns).
        /// Saves work as we don't have to keep revisiting createFunction from the
        /// outside.
        /// </summary>
        private void parseFunctionDef(SqlPromptEngine engine, AstPositionMap astMap, Element createFunctionStmt)
        {
            ElementFinder menial = new ElementFinder();
            // With no definition element at all, the function is treated as scalar.
            Element funcDefElement = menial.GetFirstDescendentOfTypeDepthFirst(createFunctionStmt, 170);
            if (funcDefElement == null)
            {
                // Default should be scalar in this case
                this.functionType = FunctionType.ScalarFunction;
                return;
            }


            // Scalar functions define a return type in RETURNS <type>.
            DataType returnsType = menial.GetFirstChildOfType(funcDefElement, 146) as DataType;
            if (returnsType != null)
            {
                this.functionType = FunctionType.ScalarFunction;
                this.returnParameter = ((ZalriLio.DalbeBex.ASTParser.Syntax.Name)returnsType.Name).Object;
                return;
            }


            // If it's not a scalar, it's one of the table functions.
            Element returnTableElement = menial.GetFirstChildOfType(funcDefElement, 171);
            // A definition with neither a RETURNS type nor a returned table also falls back to
            // scalar.
            if (returnTableElement == null)
            {
                this.functionType = FunctionType.ScalarFunction;
                return;
            }


            // A table defined in-place lists its columns; otherwise look for the returned SELECT
            Element tableDefElement = menial.GetFirstChildOfType(returnTableElement, 173);
            // A missing or empty table definition means an inline function, whose columns come
            // from its SELECT.
            if (tableDefElement == null || tableDefElement.getNumberOfChildren() == 0)
            {
                parseReturnedSelect(engine, astMap, createFunctionStmt, FunctionType.InlineTableFunction);
                return;
            }
            IColumnListParser rclp = new ReturnColumnListParser(engine, astMap, tableDefElement, this);

            // A table definition that yields no columns is also read from the SELECT, but it stays
            // TableFunction if no SELECT is found.
            if (rclp.ColumnCount == 0)
            {
                parseReturnedSelect(engine, astMap, createFunctionStmt, FunctionType.TableFunction);
                return;
            }

            this.returnColumns = rclp.Columns;
            this.functionType = FunctionType.TableFunction;
        }

        /// <summary>
        /// Take the returned columns from the SELECT of an inline table function.
        /// If there is none, the function gets the given type and no columns.
        /// </summary>
        private void parseReturnedSelect(SqlPromptEngine engine, AstPositionMap astMap, Element createFunctionStmt, FunctionType typeWithoutSelect)
        {
            ElementFinder menial = new ElementFinder();
            Element returnElement = menial.GetFirstDescendentOfTypeDepthFirst(createFunctionStmt, 174);
            if (returnElement == null)
            {
                this.returnColumns = new List<ICandidate>(0);
                this.functionType = typeWithoutSelect;
                return;
            }

            // Once a RETURN element is found the type is always inline, whatever typeWithoutSelect
            // says.
            this.functionType = FunctionType.InlineTableFunction;
            Element selectElement = menial.GetFirstChildOfType(returnElement, 14);
            this.returnColumns = new List<ICandidate>(0);
            if (selectElement != null)
            {
                // Each SELECT column is wrapped so that it reports this function as its owner.
                SelectStatementParser selectParser = new SelectStatementParser(engine, null, astMap, selectElement);
                foreach (ICandidate c in selectParser.Columns)
                {
                    this.returnColumns.Add(new ScriptedFunctionColumnCandidate(this, c));
                }
            }
        }



        #region Abstract Impl.
        public override SqlPromptObjectType ObjectType
        {
            get { return SqlPromptObjectType.Function; }
        }

        public IList<ICandidate> Parameters
        {
            get { return this.parameters; }
        }

        #endregion Abstract Impl.

        #region IFunctionInfo Members

        public ZalriLio.DalbeBex.Engine.FunctionType FunctionType
        {
            get { return this.functionType; }
        }

        public IList<ICandidate> ReturnColumns
        {
            get { return this.returnColumns; }
        }

        public string ReturnParameter
        {
            get
            {
                // Throws for table functions; check FunctionType before reading this.
                if (this.FunctionType != FunctionType.ScalarFunction)
                    throw new Exception("Return parameter requested for non-scalar function (test FunctionType property first?).");
                return this.returnParameter;
            }
        }

        #endregion
        #region IObjectInfo Members

        public Function Function
        {
            // Always null; a scripted function has no matching SQL Compare object.
            get { return null; }
        }

        #endregion
    }
}
