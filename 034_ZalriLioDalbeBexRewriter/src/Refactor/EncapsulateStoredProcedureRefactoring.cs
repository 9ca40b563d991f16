using System;
using System.Collections.Generic;
using System.Text;
using ZalriLio.DalbeBex.ASTParser.Syntax;
using ZalriLio.DalbeBex.ASTParser.Properties;
using ZalriLio.DalbeBex.Rewriter.Rewriting;
using ZalriLio.DalbeBex.ASTParser.Resolvers;
using ZalriLio.DalbeBex.Rewriter.Analysis;
using ZalriLio.DalbeBex.ASTParser;

namespace ZalriLio.DalbeBex.Rewriter.Refactor
{
	/// <summary>
	/// A refactoring which will pull out a region of code into a stored procedure. The refactoring calculates
	/// the arguments required to pass in, the values which might need to be returned, and the DECLARE
	/// statements required to ensure that the body of code will continue to work once it has been moved.
	/// </summary>
	public sealed class EncapsulateStoredProcedureRefactoring
	{
		private readonly int m_Start;
		private readonly int m_Length;
		private readonly List<string> m_VariablesUsedInBlock; // no duplicates!
		private readonly List<string> m_VariablesAssignedInBlock; // no duplicates!
		private readonly HashSet<string> m_TableVariablesInBlock;
		private readonly ICollection<string> m_VariablesUsedAboveBlock;
		private readonly ICollection<string> m_VariablesUsedBelowBlock;
		private readonly IDictionary<string, Element> m_UsedVariablesDeclarations;

		private HashSet<string> m_InternalVariables;
		private List<string> m_CommonVariables;
		private HashSet<string> m_OutputVariables;
		private HashSet<string> m_InputVariables;
		private IList<string> m_ReadonlyArguments;
		private IList<string> m_ReadonlyInternalVariables;

		private readonly bool m_QuoteIdentifiers;

		private ICollection<Element> m_ElementsToRemove;

		/// <summary>
		/// Ascertains whether a variable has a problem with it being passed as an argument.
		/// </summary>
		/// <param name="variable">The variable to ascertain.</param>
		/// <returns>A ProcedureParameterProblem as to any problems with this variable being used an an argument.</returns>
		public ProcedureParameterProblem ProblemWithVariable(string variable)
		{
			// Only variables that become arguments can have a parameter problem; purely internal
			// ones are declared inside the new procedure.
			if (!ProcedureArguments.Contains(variable))
				return ProcedureParameterProblem.NoProblem;
			Element declaration;
			if (!m_UsedVariablesDeclarations.TryGetValue(variable, out declaration))
				return ProcedureParameterProblem.UndeclaredVariable;

			// Table variables are reported before the position check because they cannot be passed
			// as ordinary parameters, and the caller has to rewrite the call differently.
			if (declaration.Type == RecipeToken.DECLARE && declaration.getFirstChild().getNextSibling().Type == RecipeToken.TABLE)
				return ProcedureParameterProblem.TableVariable; // we do this ahead of all the other checks because we'll be changing the call

			// A variable that is output is read back after the call, so its declaration only has
			// to precede the end of the block; an input-only one must be declared before the block
			// starts.
			int testPos = m_Start;
			if (m_OutputVariables.Contains(variable))
				testPos = m_Start + m_Length;
			if (declaration.TreeStart > testPos)
				return ProcedureParameterProblem.DeclaredAfterUse;

			return ProcedureParameterProblem.NoProblem;
		}

		/// <summary>
		/// Gets or sets the name of the new procedure. The default is "encapsulated", which you should probably change!
		/// </summary>
		/// <value>The name of the new procedure.</value>
		public string NewProcedureName { get; set; } = "encapsulated";

		/// <summary>
		/// Gets or sets the schema of the new procedure. The default is "dbo",
		/// which should be a safe bet as this is the default for Transact-SQL.
		/// </summary>
		/// <value>The schema of the new procedure.</value>
		public string NewProcedureSchema { get; set; } = "dbo";


		/// <summary>
		/// Initializes a new instance of the <see cref="EncapsulateStoredProcedureRefactoring"/> class.
		/// </summary>
		/// <param name="variables">The UsedVariableAnalysis of a model matching the document, to calculate the required arguments.</param>
		/// <param name="start">The start character position within the original document selected to transform into a procedure.</param>
		/// <param name="length">The length within the original document selected to transform into a procedure.</param>
		public EncapsulateStoredProcedureRefactoring(KeyValue options, UsedVariableAnalysis variables, int start, int length)
		{
			if (variables == null)
				throw new ArgumentNullException(nameof(variables), "EncapsulateStoredProcedureRefactoring cannot be constructed with a null UsedVariableAnalysis");
			if (length <= 0)
				throw new ArgumentException("EncapsulateStoredProcedureRefactoring cannot be called with a zero or negative region", nameof(length));

			m_Start = start;
			m_Length = length;

			m_QuoteIdentifiers = false;
			object optionValue = null;
			if (options != null)
				optionValue = options.GetValue("OptionDelimitIdentifiers");
			if (optionValue != null && optionValue is bool)
				m_QuoteIdentifiers = (bool)optionValue;

			IList<string> variablesUsedAboveBlock = new List<string>();
			IList<string> variablesUsedBelowBlock = new List<string>();
			// Both region queries fill the same two lists, so the above and below lists may hold
			// duplicates; later code only tests membership on them.
			m_VariablesAssignedInBlock = new List<string>(variables.VariablesAssignedInRegion(start, length, variablesUsedAboveBlock, variablesUsedBelowBlock));
			m_VariablesAssignedInBlock.Sort();

			m_VariablesUsedInBlock = new List<string>(variables.VariablesUsedInRegion(start, length, variablesUsedAboveBlock, variablesUsedBelowBlock));
			m_VariablesUsedInBlock.Sort();

			m_TableVariablesInBlock = new HashSet<string>(variables.TableVariablesInRegion(start, length));
			m_VariablesUsedAboveBlock = variablesUsedAboveBlock;
			m_VariablesUsedBelowBlock = variablesUsedBelowBlock;


			// Declarations are looked up for every variable seen anywhere, so later checks can
			// compare declaration positions against the block whether the variable is an argument
			// or internal.
			m_UsedVariablesDeclarations = new Dictionary<string, Element>();
			List<string> allUsedVariables = new List<string>(m_VariablesUsedAboveBlock);
			allUsedVariables.AddRange(m_VariablesUsedInBlock);
			allUsedVariables.AddRange(m_VariablesUsedBelowBlock);
			foreach (string usedVar in allUsedVariables)
			{
				Element declaration = variables.DeclarationForVariableUsedInBlock(usedVar, start, length);
				if (declaration != null)
					m_UsedVariablesDeclarations[usedVar] = declaration;
			}
		}

		private bool QuoteIdentifiers
		{
			get { return m_QuoteIdentifiers; }
		}

		/// <summary>
		/// A cache of the results of calculating the arguments.
		/// </summary>
		private void CacheVariables()
		{
			// Arguments are the variables used in the block that are also used above or below it;
			// outputs are those assigned in the block and read below it. For example @a read above
			// and in the block is input only, and @b assigned in the block and read below is
			// output.
			HashSet<string> commonSet = new HashSet<string>();
			HashSet<string> assignedInBlock = new HashSet<string>();
			m_InternalVariables = new HashSet<string>();
			m_OutputVariables = new HashSet<string>();
			m_InputVariables = new HashSet<string>();

			foreach (string v in m_VariablesUsedInBlock)
			{
				m_InternalVariables.Add(v);
			}

			foreach (string assigned in m_VariablesAssignedInBlock)
			{
				assignedInBlock.Add(assigned);
			}

			// Outputs are not required to be used inside the block, so an output that is not also
			// an input never appears in the argument list.
			foreach (string usedBelow in m_VariablesUsedBelowBlock)
			{
				if (assignedInBlock.Contains(usedBelow))
					m_OutputVariables.Add(usedBelow);
			}

			List<string> variablesUsedOutsideBlock = new List<string>(m_VariablesUsedAboveBlock);
			variablesUsedOutsideBlock.AddRange(m_VariablesUsedBelowBlock);

			foreach (string used in variablesUsedOutsideBlock)
			{
				if (m_InternalVariables.Contains(used))
				{
					m_InputVariables.Add(used);
					commonSet.Add(used);
					// Removing it here means a variable is either an argument or internal, never
					// both.
					m_InternalVariables.Remove(used); // we've confirmed it's input, so we can't use it internally
				}
			}

			// The read-only views are snapshots made once; later SwapArgument calls reorder
			// m_CommonVariables, which m_ReadonlyArguments wraps, so argument order changes are
			// visible through ProcedureArguments.
			m_ReadonlyInternalVariables = (new List<string>(m_InternalVariables)).AsReadOnly();

			m_CommonVariables = new List<string>(commonSet);
			m_CommonVariables.Sort();

			m_ReadonlyArguments = m_CommonVariables.AsReadOnly();
		}

		/// <summary>
		/// Gets a list of variables which are purely internal.
		/// </summary>
		public IList<string> InternalVariables
		{
			get
			{
				if (m_InternalVariables == null)
					CacheVariables();
				return m_ReadonlyInternalVariables;
			}
		}

		/// <summary>
		/// Gets a list of the arguments which need to be passed to the Stored Procedure
		/// that this code will become.
		/// </summary>
		public IList<string> ProcedureArguments
		{
			get
			{
				if (m_ReadonlyArguments == null)
					CacheVariables();
				return m_ReadonlyArguments;
			}
		}


		/// <summary>
		/// Swaps the position of two arguments. This is a way of controlling
		/// the order in which the arguments are produced, either when used as 
		/// parameters or as variables.
		/// </summary>
		public void SwapArgument(int initialPos, int newPos)
		{
			// The order of m_CommonVariables decides both the parameter order of the new procedure
			// and the order in the EXEC call.
			if (m_CommonVariables == null)
				CacheVariables();
			if (initialPos < 0 || initialPos >= m_CommonVariables.Count)
				throw new ArgumentException("Procedure argument does not exist", nameof(initialPos));
			if (newPos < 0 || newPos >= m_ReadonlyArguments.Count)
				throw new ArgumentException("Procedure argument does not exist", nameof(initialPos));

			string intermed = m_CommonVariables[initialPos];
			m_CommonVariables[initialPos] = m_CommonVariables[newPos];
			m_CommonVariables[newPos] = intermed;
		}


		/// <summary>
		/// Gets the data type for an argument used within the selection.
		/// </summary>
		/// <param name="usedVariable">The variable for which a data type is required.</param>
		/// <returns>An element showing the data type expression.</returns>
		public Element GetDataTypeForVariable(string usedVariable)
		{
			if (!m_UsedVariablesDeclarations.TryGetValue(usedVariable, out Element variableDefinition))
			{
				// not good...
				foreach (string v in m_VariablesUsedInBlock)
				{

					// A variable used in the block with no declaration found gives null rather
					// than an exception.
					if (v.Equals(usedVariable))
						return null; // outside of the block, we don't need this
				}
				throw new ArgumentException("usedVariable was not used");
			}

			switch (variableDefinition.Type)
			{
				case RecipeToken.DECLARE:
					// For both DECLARE and SET the data type sits as the second child of the
					// definition.
					return variableDefinition.getFirstChild().getNextSibling();
				case RecipeToken.SET:
					return variableDefinition.getFirstChild().getNextSibling();
			}

			return null;
		}

		/// <summary>
		/// Determines whether the specified argument needs to be declared as an output parameter.
		/// </summary>
		/// <param name="variable">The argument to detect.</param>
		/// <returns>true if the argument needs to be declared as an OUTPUT variable, false if it is input only.</returns>
		public bool ArgumentIsOutput(string variable)
		{
			if (m_OutputVariables == null)
				CacheVariables();
			return m_OutputVariables.Contains(variable);
		}


		/// <summary>
		/// A cache of all the elements in here which have to be removed.
		/// </summary>
		private void CacheElementsToRemove()
		{
			// Internal variables declared outside the block get their DECLARE marked for removal
			// so the declaration moves into the new procedure; a declaration inside the block
			// stays where it is.
			foreach (string internalVar in InternalVariables)
			{
				if (m_UsedVariablesDeclarations.ContainsKey(internalVar))
				{
					Element element = m_UsedVariablesDeclarations[internalVar];
					if (element.Type == RecipeToken.DECLARE)
					{
						// Don't transfer declaration if the variable is not used elsewhere
						if (element.TreeEnd <= m_Start || element.TreeStart >= (m_Start + m_Length))
							element.ApplyProperty(UndeclareProperty.Value, PropertyAxis.Any, PropertyConflict.OuterTakesPrecedence, true);
					}
				}
			}
			// Variables still needed outside the block keep their declaration outside, so one
			// declared inside the block is marked to be pulled out of it.
			List<string> usedOutsideOfBlock = new List<string>(m_VariablesUsedAboveBlock);
			usedOutsideOfBlock.AddRange(m_VariablesUsedBelowBlock);
			foreach (string usedOutside in usedOutsideOfBlock)
			{
				if (m_UsedVariablesDeclarations.ContainsKey(usedOutside))
				{
					Element element = m_UsedVariablesDeclarations[usedOutside];
					if (element.Type == RecipeToken.DECLARE && element.TreeEnd >= m_Start && element.TreeStart <= (m_Start + m_Length))
						element.ApplyProperty(UndeclareProperty.Value, PropertyAxis.Any, PropertyConflict.OuterTakesPrecedence, true);
				}
			}

			List<Element> elementsToRemove = new List<Element>();

			foreach (Element element in m_UsedVariablesDeclarations.Values)
			{
				Element decl = element;
				// The marking pass runs before collection so a whole DECLARE list can be judged at
				// once.
				object hasBeenProcessed = decl.ValueForProperty(UndeclareProperty.Value);
				if (hasBeenProcessed != null && (bool)hasBeenProcessed == true)
				{
					if (decl.Type == RecipeToken.DECLARE)
					{
						Element allDeclarations = decl.Parent;
						object processedAllDecl = allDeclarations.ValueForProperty(UndeclareProperty.Value);
						if (processedAllDecl != null && (bool)processedAllDecl == true)
							continue; // removing the entire declaration is done
						bool moveAll = false;
						// The parent's flag is set the first time it is examined, so later
						// siblings reuse the decision instead of scanning again.
						if (processedAllDecl == null)
						{
							moveAll = true;
							foreach (Element child in allDeclarations.GetChildren())
							{
								if (child != allDeclarations)
								{
									object childProcessed = child.ValueForProperty(UndeclareProperty.Value);
									if (childProcessed == null || !(bool)childProcessed)
									{
										moveAll = false;
										break;
									}
								}
							}
							allDeclarations.ApplyProperty(UndeclareProperty.Value, moveAll);
						}
						// When every variable in a DECLARE list is marked, the whole statement is
						// removed once; otherwise only the single declaration is removed.
						if (moveAll)
						{
							decl = allDeclarations.Parent;
							// "DECLARE @var1;", we need to move the DECLARE statement - but there may have been
							// several declarations!
						}
					}
					elementsToRemove.Add(decl);
				}
			}

			m_ElementsToRemove = elementsToRemove;
		}

		/// <summary>
		/// Provides a collection of all the elements (normally statements) 
		/// which need to be removed from the code.
		/// </summary>
		public ICollection<Element> ElementsToRemove
		{
			get
			{
				if (m_ElementsToRemove == null)
					CacheElementsToRemove();
				return m_ElementsToRemove;
			}
		}

		/// <summary>
		/// Returns a string containing the data type necessary to complete an element.
		/// </summary>
		/// <param name="declareDataType">The declared element which must contain a data type.</param>
		/// <returns>A data type which forms the remainder of the expression after "DECLARE @name AS".</returns>
		public string DataTypeToString(Element declareDataType)
		{
			switch (declareDataType.Type)
			{
				case RecipeToken.TABLE:
					return "TABLE";
				case RecipeToken.CURSOR:
					return "CURSOR";
			}

			StringBuilder resolvedelement = new StringBuilder();

			// The base type, qualifiers and size are read as the first child of the data type and
			// its next two siblings, in that fixed order.
			Element basictypeelement = declareDataType.getFirstChild().getFirstChild();
			Element columnDataElement = basictypeelement.getNextSibling();
			Element dataSizeElement = columnDataElement.getNextSibling();
			bool isVaryingDataType = false;

			foreach (Element qualifier in columnDataElement.GetChildren())
			{
				if (qualifier.Type == RecipeToken.NATIONAL)
					resolvedelement.Append("NATIONAL ");
				else if (qualifier.Type == RecipeToken.VARYING)
				{
					//don't output this text yet, it needs to appear after the type keyword
					isVaryingDataType = true;
				}
			}

			foreach (Element child in basictypeelement.GetChildren())
			{
				resolvedelement.Append(child.getText());
				// A space is kept between TIMESTAMP and WITHOUT so the type text does not run the
				// keywords together.
				if (child.Type == RecipeToken.TIMESTAMP && child.getNextSibling() != null && child.getNextSibling().Type == RecipeToken.WITHOUT)
					resolvedelement.Append(' ');
			}

			resolvedelement.Append(' ');

			if (isVaryingDataType)
			{
				//now output the text if required
				resolvedelement.Append("VARYING ");
			}

			if (dataSizeElement != null && dataSizeElement.getFirstChild() != null)
			{
				resolvedelement.Append('(');
				bool doneFirst = false;
				foreach (Element child in dataSizeElement.GetChildren())
				{
					if (doneFirst)
						resolvedelement.Append(", ");
					if (child.Type == RecipeToken.ExpressionChain)
					{
						foreach (Element expr in child.GetChildren())
						{
							if (expr.getFirstChild() == null)
							{
								resolvedelement.Append(expr.getText());
								resolvedelement.Append(' ');
							}
							else
							{
								foreach (Element expr2 in expr.GetChildren())
									resolvedelement.Append(expr2.getText());
							}
						}
					}
					else
						resolvedelement.Append(child.getText());

					doneFirst = true;
				}

				// remove trailing spaces
				while (resolvedelement.Length > 0 && resolvedelement[resolvedelement.Length - 1] == ' ')
					resolvedelement.Remove(resolvedelement.Length - 1, 1);

				resolvedelement.Append(") ");
			}

			// remove trailing space
			resolvedelement.Remove(resolvedelement.Length - 1, 1);

			return resolvedelement.ToString();
		}


		/// <summary>
		/// Returns the definition for a variable from one of the elements.
		/// </summary>
		/// <param name="varDefinition">The element from whose contents we will be making the declaration.</param>
		/// <returns>A declaration, including the left hand side, including the "@variableName" string (not currently Quoted) and the "AS datatype"</returns>
		public string DeclareForElement(Element varDefinition)
		{
			if (varDefinition.Type == RecipeToken.DECLARE_VARIABLE)
				varDefinition = varDefinition.getFirstChild();

			// A list of declarations becomes one comma separated string, each item declared
			// recursively.
			if (varDefinition.Type == RecipeToken.DeclareList)
			{
				StringBuilder resolvedelement = new StringBuilder();
				bool doneFirst = false;
				foreach (Element child in varDefinition.GetChildren())
				{
					if (doneFirst)
						resolvedelement.Append(", ");
					resolvedelement.Append(DeclareForElement(child));
					doneFirst = true;
				}
				return resolvedelement.ToString();
			}

			if (varDefinition.Type == RecipeToken.DECLARE)
			{
				StringBuilder resolvedelement = new StringBuilder();

				Element Var = varDefinition.getFirstChild().getFirstChild();
				resolvedelement.Append(Var.getText());
				resolvedelement.Append(" AS ");

				Element Type = varDefinition.getFirstChild().getNextSibling();
				switch (Type.Type)
				{
					case RecipeToken.DATA_TYPE:
					case RecipeToken.TABLE:
						resolvedelement.Append(DataTypeToString(Type));
						break;
					case RecipeToken.CURSOR:
						resolvedelement.Append("CURSOR");
						break;
				}
				return resolvedelement.ToString();
			}

			if (varDefinition.Type == RecipeToken.SET)
			{
				StringBuilder resolvedelement = new StringBuilder();

				Element Var = varDefinition.getFirstChild().getFirstChild();
				resolvedelement.Append(Var.getText());
				resolvedelement.Append(" AS ");

				resolvedelement.Append(DataTypeToString(varDefinition.getFirstChild().getNextSibling()));

				return resolvedelement.ToString();
			}

			return null; // no declare statement required
		}


		private static bool ContainsReference<T>(IEnumerable<T> col, T obj)
		{
			foreach (T t in col)
			{
				if (obj.Equals(t))
					return true;
			}

			return false;
		}

		/// <summary>
		/// Gets the rewrite instructions for the source text which we are 
		/// encapsulating.
		/// </summary>
		public Rewrite GetRewriteForSourceText()
		{
			Rewrite result = new Rewrite();
			StringBuilder execCall = new StringBuilder();

			execCall.Append("EXEC ");

			if (NewProcedureSchema != null && NewProcedureSchema != string.Empty)
			{
				execCall.Append(Name.QuoteIdentifier(NewProcedureSchema, QuotingStyle.SquareBrackets, !QuoteIdentifiers));
				execCall.Append(".");
			}
			execCall.Append(Name.QuoteIdentifier(NewProcedureName, QuotingStyle.SquareBrackets, !QuoteIdentifiers));

			if (m_InputVariables == null)
				CacheVariables();

			bool isNotFirst = false;
			// Only arguments that are also inputs are passed; output-only variables are never in
			// the argument list.
			foreach (string argName in ProcedureArguments)
			{
				if (m_InputVariables.Contains(argName))
				{
					if (isNotFirst)
						execCall.Append(',');
					execCall.Append(' ');
					execCall.Append(argName);
					if (m_OutputVariables.Contains(argName))
						execCall.Append(" OUTPUT");
					isNotFirst = true;
				}
			}

			execCall.Append(" ;");

			ICollection<Element> elements = new List<Element>(ElementsToRemove);

			ICollection<Element> keepTheseElements = new List<Element>();

			// gather the elements we want in the proc in the first place
			foreach (Element element in elements)
			{
				int removeStart = element.TreeStart;
				int removeEnd = element.TreeEnd;

				// Removal extends to the next sibling's start so separators go with the element.
				if (element.getNextSibling() != null)
				{
					removeEnd = element.getNextSibling().TreeStart;
				}
				else
				{
					// For the last element in a list, the nearest preceding sibling not itself
					// removed is kept, and the gap after it is later replaced with a single space
					// so no trailing separator is left.
					if (element.Parent.getFirstChild() != element)
					{
						Element goThroughTheseElements = element.Parent.getFirstChild();
						Stack<Element> s = new Stack<Element>();
						while (goThroughTheseElements != null && goThroughTheseElements.getNextSibling() != element)
						{
							s.Push(goThroughTheseElements);
							goThroughTheseElements = goThroughTheseElements.getNextSibling();
						}
						while (goThroughTheseElements != null && ContainsReference(elements, goThroughTheseElements))
						{
							if (s.Count > 0)
								goThroughTheseElements = s.Pop();
							else
								goThroughTheseElements = null;
						}
						if (goThroughTheseElements != null && !ContainsReference(keepTheseElements, goThroughTheseElements))
							keepTheseElements.Add(goThroughTheseElements);
					}
				}

				// Elements inside the selection are not removed here; they are handled below as
				// declarations moved within the new procedure text.
				if (element.TreeEnd < m_Start || removeStart >= (m_Start + m_Length))
				{
					result.AddRewrite(removeStart, removeEnd - removeStart, "");
				}
			}

			foreach (Element keeper in keepTheseElements)
			{
				if (keeper.getNextSibling() != null)
				{
					int removeStart = keeper.TreeEnd;
					int removeEnd = keeper.getNextSibling().TreeStart;
					result.AddRewrite(removeStart, removeEnd - removeStart, " ");
				}
			}

			SortedList<int, Element> declarations = new SortedList<int, Element>();
			foreach (Element elem in ElementsToRemove)
			{
				int declStart = elem.TreeStart;
				if (elem.TreeEnd >= m_Start && declStart < (m_Start + m_Length))
				{
					declarations[declStart] = elem;
				}
			}

			int pos = m_Start;
			foreach (Element declaration in declarations.Values)
			{
				int declEnd = declaration.TreeEnd;
				if (declaration.getNextSibling() != null)
					declEnd = declaration.getNextSibling().TreeStart;
				// pos starts at m_Start, so this only matters if pos could fall below it.
				if (pos < m_Start && declEnd > m_Start)
					declEnd = m_Start; // first pass, starting from the start of our string

				// Text between declarations inside the block is dropped, leaving each declaration
				// followed by a statement terminator and indentation aligned to the original
				// statement's column.
				result.AddRewrite(pos, declaration.TreeStart - pos, "");
				if (declaration.Type == RecipeToken.DECLARE)
				{
					result.AddRewrite(declaration.TreeStart, 0, "DECLARE ");
				}
				string decl = " ;" + Environment.NewLine;

				Element findParentWithCol = declaration;
				while (findParentWithCol != null && findParentWithCol.Type != RecipeToken.Statement)
					findParentWithCol = findParentWithCol.Parent;

				Element closestColumn = findParentWithCol;
				// Synthetic nodes have Start -1, so the first child with a real position supplies
				// the column.
				while (closestColumn != null && closestColumn.Start == -1)
					closestColumn = closestColumn.getFirstChild();

				if (closestColumn != null)
					decl += new string(' ', closestColumn.Column - closestColumn.getText().Length - 1);

				result.AddRewrite(declaration.TreeEnd, declEnd - declaration.TreeEnd, decl);

				pos = declEnd;
			}

			// When declarations reach past the end of the block there is no text to drop, and the
			// EXEC call is placed on a fresh line.
			if (pos < (m_Start + m_Length))
				result.AddRewrite(pos, (m_Start + m_Length) - pos, "");
			else
				execCall.Insert(0, "\r\n");
			result.AddRewrite((m_Start + m_Length), 0, execCall.ToString());

			return result;
		}

		private sealed class UndeclareProperty : Property
		{
			public static UndeclareProperty Value { get; } = new UndeclareProperty();

			public override object GroupIdentifier
			{
				get { return typeof(UndeclareProperty); }
			}

			public override bool Equals(object obj)
			{
				return (obj is UndeclareProperty);
			}

			public override int GetHashCode()
			{
				// All instances compare equal, so a fixed hash code keeps Equals and GetHashCode
				// consistent.
				return 251592446;
			}
		}
	}
}
