/*
 * Follows variable assignments through a syntax tree walk by recording each assignment in the
 * analysis provider under an "assignment-" key, together with a list of the earlier assignment
 * locations it depends on. VisitNode classifies each identifier by its parent node. Assignment
 * targets, CTE names, aliases, declarations and named call parameters record new assignments. A
 * read inside an open assignment adds a dependency, and a read outside one goes to DoBranchUnused,
 * which removes the declaration and recursively clears the assignments reachable from it. The
 * state lives in two stacks and a scoped CrossContextStore that VisitNode pushes and ExitNode
 * pops, so Reset must run first and every visited node must later be exited in matching order.
 */
namespace ZalriLio.DalbeBex.Rewriter.Analysis
{
    using System.Collections.Generic;
    using System.Security.Permissions;
    using ZalriLio.DalbeBex.ASTParser.Syntax;
    using ZalriLio.DalbeBex.ASTParser.Syntax.Tables;

    public class UnusedVariableAnalysis : IAnalysisPerformer<IList<AssignmentLocations>>
    {
        /// <summary>
        /// Number of assignments currently open. At zero or below, a plain identifier being visited
        /// counts as a read outside any assignment and is sent to DoBranchUnused. It rises and
        /// falls together with pushes and pops on assignStack.
        /// </summary>
        private int assignDepth = 0;
        /// <summary>
        /// Cased destination names of the open assignments, with the innermost on top; a read
        /// inside an assignment is added as a dependency of the top name.
        /// </summary>
        private Stack<string> assignStack;
        /// <summary>
        /// Exec statements being walked, newest on top; DoExpressionCheck inspects only the top
        /// one.
        /// </summary>
        private Stack<Element> assignLoc;
        /// <summary>
        /// The current scope store; block nodes replace it with a nested store and ExitNode
        /// restores the outer one.
        /// </summary>
        private CrossContextStore iData;
        /// <summary>
        /// False by default, so DoCase lowercases names and "Total" and "total" share one key.
        /// </summary>
        private bool isCaseSensitive = false;

        #region interface IAnalysisPerformer

        /// <summary>
        /// Reset, not this constructor, builds the stacks and the store, so Reset must run before
        /// the first VisitNode or ExitNode call.
        /// </summary>
        [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
        public UnusedVariableAnalysis()
        {
        }

        /// <summary>
        /// Marks the usages of a variable dead
        /// </summary>
        /// <param name="name">The assignment token</param>
        /// <param name="startLoc">The location of the first assignment</param>
        /// <param name="data">The analysis provider</param>
        private void DoBranchUnused(string name, AssignmentLocations startLoc, AnalysisProvider<IList<AssignmentLocations>> data)
        {
            string id = "assignment-" + name;
            bool firstCheck = true;
            // firstCheck is false only when no assignment location is given but the name still has
            // a declaration, that is, a variable declared and never assigned.
            if ((startLoc == null) && data.ObjectIsDeclared(name))
            {
                firstCheck = false;
            }
            if (!firstCheck)
            {
                Element e = data.DefinitionForObject(name);

                // A declaration whose parent is a ValueAssignmentStatement gets no "unassigned-"
                // entry; any other unassigned declaration gets one at its definition element.
                if ((e != null) && (e.Parent.Type != NodeTypes.ValueAssignmentStatement))
                {
                    data.DeclareObject("unassigned-" + name, data.DefinitionForObject(name), null);
                }
            }

            // Names not yet checked in the current store are queued in PotentialVariables, which
            // ExitNode processes again when the enclosing TSQLScope closes.
            if (!iData.PotentialForVarWasChecked(name))
            {
                iData.PotentialVariables.Add(name);
            }

            // Drops the plain declaration entry keyed by the bare name, which is separate from the
            // "assignment-" entries handled below.
            data.RemoveObject(name, false);

            if (startLoc != null)
            {
                // now we realise that there is a branch in the flow of the application and therefore
                // every variable related to this value also has this branch

                // mark every single reference to this value as dead, treating the assignments as a base point for a value
                ICollection<Element> usages = startLoc.Usages;
                // For each element that used this assignment, the dependency list stored under the
                // "assignment-" key at that element is read and then its entry is removed.
                foreach (Element use in usages)
                {
                    IList<AssignmentLocations> values = data.DataForObjectWithDefinition(id, use);
                    data.RemoveObjectWithDefinition(id, use, false);

                    if (!firstCheck)
                    {
                        // it is an unassigned dataflow, parallel to assigned dataflow coming from this location
                        data.DeclareObject("unassigned-" + name, use, null);
                    }

                    if (values != null)
                    {
                        foreach (AssignmentLocations next in values)
                        {
                            // Skips entries equal to startLoc, so a location listed among its own
                            // dependencies is not re-entered; each other dependency is processed
                            // with its own name and location.
                            if (!ReferenceEquals(next, startLoc))
                            {
                                DoBranchUnused(next.m_Name, next, data);
                            }
                        }
                    }
                }

                // Remove any pointers to this AssignmentLocations node that remain in the scope.
                startLoc.ClearUsages();
            }
        }

        /// <summary>
        /// Marks the variable dead, if not already marked (if we've forked, the same variable can be marked dead twice, and we only
        /// want to mark it dead once).
        /// </summary>
        /// <param name="name">The assignment token</param>
        /// <param name="data">The analysis provider</param>
        private void DoBranchUnused(string name, AnalysisProvider<IList<AssignmentLocations>> data)
        {
            // The lookup uses the cased name. After processing, the name is recorded, so a second
            // call for it in the same store does nothing until an assignment branch removes it
            // from CheckedVariables again.
            if (!iData.CheckedVariables.Contains(DoCase(name)))
            {
                // ValueAssigned gives the latest assignment location or null; with null, the
                // recursive overload handles only the declaration and skips the usage walk.
                DoBranchUnused(name, iData.ValueAssigned(DoCase(name)), data);
                iData.CheckedVariables.Add(name);
            }
        }

        /// <summary>
        /// Marks the variables passed as output parameters of the current statement as dead.
        /// </summary>
        /// <param name="data">The analysis provider</param>
        private void DoExpressionCheck(AnalysisProvider<IList<AssignmentLocations>> data)
        {
            // With no exec statement open, for example a FunctionCallParameters node under
            // HashVariableTransform outside any exec, there is nothing to check.
            if (assignLoc.Count <= 0)
            {
                return;
            }

            Element e = assignLoc.Peek();

            if (e == null)
            {
                return;
            }

            // The code requires the parameter list to be the third child of the exec node and each
            // parameter's modifiers to be its fourth child.
            Element out_list = e.getFirstChild().getNextSibling().getNextSibling();
            foreach (Element out_element in out_list.GetChildren())
            {
                Element out_ = out_element.getFirstChild().getNextSibling().getNextSibling().getNextSibling();
                bool isOutput = false;

                foreach (Element output in out_.GetChildren())
                {
                    // A modifier counts as output if it is an OUTPUT or OUT keyword node, or an
                    // identifier or quoted string whose text is "output" or "out" in any letter
                    // case.
                    if ((output.Type == NodeTypes.OutputKeyword) || (output.Type == NodeTypes.OutKeyword) ||
                        (((output.Type == NodeTypes.IdentifierToken) || (output.Type == NodeTypes.QuotedString)) &&
                        (output.getText().ToLower().Equals("output") || output.getText().ToLower().Equals("out"))))
                    {
                        isOutput = true;
                    }
                }

                if (isOutput)
                {
                    // The variable is the parameter's first grandchild; it is marked only if an
                    // "assignment-" entry for it is still declared.
                    Element var_import = out_element.getFirstChild().getFirstChild();
                    string loc = DoCase(var_import.getText());
                    string id = "assignment-" + loc;

                    if (data.ObjectIsDeclared(id))
                    {
                        this.DoBranchUnused(loc, data);
                    }
                }
            }
        }

        private string DoCase(string name)
        {
            // With CaseSensitive false, "Total" becomes "total"; every key built in this class
            // passes through here.
            return isCaseSensitive ? name : name.ToLower();
        }

        /// <summary>
        /// Reset builds the store using the flag's value at that moment, so set this before calling
        /// Reset.
        /// </summary>
        public bool CaseSensitive
        {
            get { return this.isCaseSensitive; }
            set { this.isCaseSensitive = value; }
        }

        /// <summary>
        /// Returns true for every node, whatever its type.
        /// </summary>
        public bool EnterNode(Element node, AnalysisProvider<IList<AssignmentLocations>> provider)
        {
            return true;
        }

        public void VisitNode(Element node, AnalysisProvider<IList<AssignmentLocations>> provider)
        {
            // An identifier is classified by its parent, and only the first matching branch below
            // runs.
            if (node.Type == NodeTypes.Identifier)
            {
                Element paren = node.Parent;
                Element fromGrandparent = null;

                // The grandparent of a call argument is kept so that the FuncCallParameterKey
                // branch further down can match it.
                if (paren.Type == NodeTypes.FuncCallArgument)
                {
                    fromGrandparent = paren.Parent;
                }

                if (paren.Type == NodeTypes.Cte)
                {
                    string loc = DoCase(node.getText());
                    string id = "assignment-" + loc;

                    // reify the assigment
                    iData.AssignedWithValue(node);

                    // it has to be checked again
                    if (iData.CheckedVariables.Contains(loc))
                    {
                        iData.CheckedVariables.Remove(loc);
                    }

                    // mark $initial$ as a reference to this assignment.
                    provider.DeclareObject(id, node, new List<AssignmentLocations>());
                }
                // is it a table/column alias
                else if (paren is TableAlias)
                {
                    // When an alias name is reused, its earlier value is resolved first. The new
                    // assignment is then recorded and at once passed to DoBranchUnused, so it
                    // never stays open.
                    if (iData.ValueAssigned(DoCase(node.getText())) != null)
                    {
                        DoBranchUnused(DoCase(node.getText()), provider);
                    }

                    iData.AssignedWithValue(node);
                    DoBranchUnused(DoCase(node.getText()), provider);
                }
                else if (paren.Type == NodeTypes.DefaultOperator)
                {
                }
                // parent is the declare list
                else if (paren.Type == NodeTypes.DeclareStatement)
                {
                    // The sibling after the declare list holds the modifiers. With an OUTPUT or
                    // OUT keyword, the name is handled like an alias; otherwise it only goes
                    // through DoBranchUnused.
                    Element next = paren.getNextSibling();
                    bool outputGiven = false;
                    foreach (Element grandKid in next.GetChildren())
                    {
                        if ((grandKid.Type == NodeTypes.OutputKeyword) || (grandKid.Type == NodeTypes.OutKeyword))
                        {
                            outputGiven = true;
                            break;
                        }
                    }

                    if (outputGiven)
                    {
                        if (iData.ValueAssigned(DoCase(node.getText())) != null)
                        {
                            DoBranchUnused(DoCase(node.getText()), provider);
                        }

                        iData.AssignedWithValue(node);

                        DoBranchUnused(DoCase(node.getText()), provider);
                    }
                    else
                    {
                        DoBranchUnused(DoCase(node.getText()), provider);
                    }
                }
                else if ((paren.Type == NodeTypes.AssignmentOperator) && (node == paren.getFirstChild()))
                {
                    // LHS

                    string loc = DoCase(node.getText());
                    string id = "assignment-" + loc;

                    // an update that reads from a table or has a filter may leave the value unassigned,
                    // so such an assignment may be NULL.
                    bool alwaysAssigned = true;
                    // The cast requires the grandparent of an UPDATE assignment to be a Select
                    // node.
                    if (paren.Parent.Type == NodeTypes.UpdateStatement)
                    {
                        Select select = (Select)paren.Parent.Parent;
                        // An update with a WHERE or FROM clause may not touch the variable, so its
                        // assignment is recorded as possibly null instead of as a value.
                        if ((select.Where != null) || (select.From != null))
                        {
                            alwaysAssigned = false;
                        }
                    }

                    if (alwaysAssigned)
                    {
                        iData.AssignedWithValue(node);
                    }
                    else
                    {
                        iData.AssignedWithNull(node);
                    }

                    // it has to be checked again
                    if (iData.CheckedVariables.Contains(loc))
                    {
                        iData.CheckedVariables.Remove(loc);
                    }

                    // Pushes the destination. ExitNode for the same operator pops it, so every
                    // identifier visited in between is treated as a dependency of this name.
                    assignDepth++;
                    assignStack.Push(loc);

                    // mark $initial$ as a reference to this assignment.
                    provider.DeclareObject(id, node, new List<AssignmentLocations>());
                }
                else if ((paren.Type == NodeTypes.ValueAssignmentStatement) || (paren.Type == NodeTypes.VariableDeclaration))
                {
                    string loc = DoCase(node.getText());
                    string id = "assignment-" + loc;

                    if (iData.CheckedVariables.Contains(loc))
                    {
                        iData.CheckedVariables.Remove(loc);
                    }

                    // Every declaration is registered under its bare name, whether or not it also
                    // gets an assignment.
                    provider.DeclareObject(loc, node, null);
                    iData.VariableDeclared(loc);

                    if (paren.Type == NodeTypes.ValueAssignmentStatement)
                    {
                        bool isOutput = false;
                        // The code requires the modifiers to be the third sibling after the parent
                        // node.
                        Element modifiers = paren.getNextSibling().getNextSibling().getNextSibling();
                        foreach (Element modifier in modifiers.GetChildren())
                        {
                            if ((modifier.Type == NodeTypes.OutputKeyword) || (modifier.Type == NodeTypes.OutKeyword) ||
                                (((modifier.Type == NodeTypes.IdentifierToken) || (modifier.Type == NodeTypes.QuotedString)) &&
                                (modifier.getText().ToLower().Equals("output") || modifier.getText().ToLower().Equals("out"))))
                            {
                                isOutput = true;
                            }
                        }

                        // a value that isn't an output arrives already assigned
                        if (!isOutput)
                        {
                            iData.AssignedWithValue(node);

                            if (iData.CheckedVariables.Contains(loc))
                            {
                                iData.CheckedVariables.Remove(loc);
                            }

                            provider.DeclareObject(id, node, new List<AssignmentLocations>());
                        }
                    }
                }
                else if (fromGrandparent != null && fromGrandparent.Type == NodeTypes.FuncCallParameterKey)
                {
                    string loc = DoCase(node.getText());
                    string id = "assignment-" + loc;

                    // A named call parameter key is recorded as an assignment with a value, but
                    // nothing is pushed, so it collects no dependencies.
                    iData.AssignedWithValue(node);

                    if (iData.CheckedVariables.Contains(loc))
                    {
                        iData.CheckedVariables.Remove(loc);
                    }

                    provider.DeclareObject(id, node, new List<AssignmentLocations>());
                }
                else if (assignDepth <= 0)
                {
                    // A read outside any open assignment resolves that variable's current
                    // assignment.
                    this.DoBranchUnused(DoCase(node.getText()), provider);
                }
                else
                {
                    // the value is a dependency of the current assignment

                    string currentDest = assignStack.Peek();
                    // For x = y + 1, the destination "x" is on top, so y's latest assignment
                    // location is appended to the list stored under "assignment-x".
                    IList<AssignmentLocations> destDependees = provider.DataForObject("assignment-" + currentDest);

                    if (destDependees != null)
                    {
                        string myVarName = DoCase(node.getText());
                        AssignmentLocations myVar = iData.ValueAssigned(DoCase(node.getText()));

                        // For x = x + 1, the current location of x is the assignment being built,
                        // so the right-hand x depends on the previous location instead.
                        if ((myVar != null) && currentDest.Equals(myVarName))
                        {
                            myVar = myVar.m_PreviousLocations;
                        }

                        if (myVar != null)
                        {
                            destDependees.Add(myVar);
                        }

                        // Reading a variable that is declared but never assigned removes its
                        // declaration and, unless it came from a ValueAssignmentStatement,
                        // declares an "unassigned-" entry at the declaration.
                        if ((myVar == null) && provider.ObjectIsDeclared(myVarName))
                        {
                            Element declareLoc = provider.DefinitionForObject(myVarName);
                            provider.RemoveObject(myVarName, false);

                            if (declareLoc.Parent.Type != NodeTypes.ValueAssignmentStatement)
                            {
                                provider.DeclareObject("unassigned-" + myVarName, declareLoc, null);
                            }
                        }
                    }
                }
            }
            else if (node.Type == NodeTypes.AssignmentOperator)
            {
                // For a named function-call parameter, the target is the first grandchild of the
                // parameter node. The push happens here because that identifier's parent is not
                // the AssignmentOperator, so the LHS branch in the identifier case does not match
                // it.
                if (node.Parent.Type == NodeTypes.FuncCallParameter)
                {
                    Element normalVar = node.Parent.getFirstChild().getFirstChild();

                    string loc = DoCase(normalVar.getText());
                    string id = "assignment-" + loc;

                    iData.AssignedWithValue(normalVar);

                    if (iData.CheckedVariables.Contains(loc))
                    {
                        iData.CheckedVariables.Remove(loc);
                    }

                    assignDepth++;
                    assignStack.Push(loc);

                    provider.DeclareObject(id, normalVar, new List<AssignmentLocations>());
                }
            }
            else if ((node.Type == NodeTypes.StatementBlock) || (node.Type == NodeTypes.TSQLScope))
            {
                // Each statement block or scope gets a nested store over the current one; ExitNode
                // restores the outer store.
                this.iData = new CrossContextStore(iData);
            }
            else if (node.Type == NodeTypes.BatchDeclaration)
            {
                // no-op to prevent popping the scope
            }
            else if (node.Type == NodeTypes.SilverBlock)
            {
                // A SilverBlock store is built from the current store's InnerScope, with the
                // current store as its outer scope.
                this.iData = new CrossContextStore(iData.InnerScope, iData, isCaseSensitive);
            }
            else if ((node.Type == NodeTypes.ExecStatement) || (node.Type == NodeTypes.ExecuteStatement))
            {
                // note where this statement was, so we can mark its output parameters later

                assignLoc.Push(node);
            }
        }

        public void ExitNode(Element node, AnalysisProvider<IList<AssignmentLocations>> provider)
        {
            switch (node.Type)
            {
                case NodeTypes.AssignmentOperator:

                    if (node.Parent.Type == NodeTypes.FuncCallParameter)
                    {
                        // The destination name of the closing assignment is recorded in
                        // ValuesFrom; for a named call parameter, it is read from the parameter's
                        // first grandchild as in VisitNode.
                        this.iData.ValuesFrom.Add(DoCase(node.Parent.getFirstChild().getFirstChild().getText()));
                    }
                    else
                    {
                        this.iData.ValuesFrom.Add(DoCase(node.getFirstChild().getText()));
                    }

                    // Balances the push made either when this operator was visited or when its
                    // left-hand identifier was visited.
                    assignDepth--;
                    assignStack.Pop();
                    break;

                case NodeTypes.ExecuteStatement:
                case NodeTypes.ExecStatement:

                    // The check must run before the pop because DoExpressionCheck peeks at this
                    // statement on top of assignLoc.
                    DoExpressionCheck(provider);
                    assignLoc.Pop();
                    break;

                case NodeTypes.StatementBlock:

                    this.iData = this.iData.GetOuterScope();
                    break;

                case NodeTypes.TSQLScope:
                    
                    // The names are taken from the inner store before it is replaced, and each one
                    // is then resolved against the outer store.
                    ICollection<string> names = this.iData.PotentialVariables;

                    this.iData = this.iData.GetOuterScope();

                    foreach (string nm in names)
                    {
                        this.DoBranchUnused(nm, provider);
                    }
                    break;

                case NodeTypes.FunctionCallParameters:

                    // Under a HashVariableTransform, the parameters are checked against the most
                    // recent exec statement still on the stack.
                    if (node.Parent.Type == NodeTypes.HashVariableTransform)
                    {
                        this.DoExpressionCheck(provider);
                    }
                    break;
            }
        }

        /// <summary>
        /// Clears all walk state; the new store picks up the current CaseSensitive value.
        /// </summary>
        public void Reset()
        {
            this.assignDepth = 0;
            this.assignStack = new Stack<string>();
            this.assignLoc = new Stack<Element>();
            this.iData = new CrossContextStore(isCaseSensitive);
        }

        #endregion
    }
}
