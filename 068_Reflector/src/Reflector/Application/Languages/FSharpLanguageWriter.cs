/*
 * Renders the reflector's code model as F#-style text through an IFormatter. It covers method
 * bodies, union-like type declarations, certain properties and a subset of expressions and
 * statements, while most other entry points write a fixed "not available" line. Type declarations
 * lead to method declarations, whose bodies are reshaped by ExpressionizeTree and then written as
 * chains of let bindings by block, statement and expression writers that call one another
 * recursively. A translator must be supplied through SetTranslator before field references or
 * object creations that match their patterns are written, since those paths translate method
 * declarations. Generated let names come from a counter held by the instance.
 */
using System;
using System.CodeDom.Compiler;
using Reflector.CodeModel;
using System.Collections;
using Reflector.Disassembler;

namespace Reflector.Application.Languages {

    /// <summary>
    /// Implements both the writer contract and the translator configuration hook, so the host can
    /// hand it an ITranslator after construction; the instance keeps the formatter and the let-name
    /// counter for its whole lifetime.
    /// </summary>
    internal class FSharpLanguageWriter : ILanguageWriter, ILanguageWriterTranslatorConfiguration {

        /// <summary>
        /// Stores both collaborators as given; the translator stays null until SetTranslator runs.
        /// </summary>
        public FSharpLanguageWriter(IFormatter formatter, ILanguageWriterConfiguration configuration) {
            m_Formatter = formatter;
            m_Configuration = configuration;
        }

        /// <summary>
        /// Shared placeholder for model elements this writer does not render: one text line through
        /// the constructor's formatter.
        /// </summary>
        void NotImplementedMessage() {
            m_Formatter.Write("NOT AVAILABLE IN F#");
            m_Formatter.WriteLine();
        }

        public void WriteAssembly(IAssembly value) {
            NotImplementedMessage();
        }

        public void WriteAssemblyReference(IAssemblyReference value) {
            NotImplementedMessage();
        }

        public void WriteEventDeclaration(IEventDeclaration value) {
            NotImplementedMessage();
        }

        /// <summary>
        /// The public expression entry point only writes the placeholder; actual expression
        /// rendering is done by the private overload that takes an explicit formatter.
        /// </summary>
        public void WriteExpression(IExpression value) {
            NotImplementedMessage();
        }

        /// <summary>
        /// Dispatches on the expression's runtime interface with a chain of type tests, where the
        /// first match writes and returns, and anything unmatched ends as "&lt;Unresolved
        /// Expression&gt;". It recurses for operands, arguments and branches, so the nesting of the
        /// output follows the nesting of the tree.
        /// </summary>
        private void WriteExpression(IExpression value, IFormatter formatter) {

            if (value == null)
                throw new ArgumentNullException("value");

            // Literals are written with ToString, so a literal 5 appears as 5; a null literal
            // value is written as the word null.
            if (value is ILiteralExpression) {
                ILiteralExpression expr = value as ILiteralExpression;
                if (expr.Value == null) {
                    formatter.Write("null");
                } else {
                    formatter.Write(expr.Value.ToString());
                }
                return;
            }

            // Each binary expression is wrapped in its own parentheses, so LessThan(a, Add(1, b))
            // comes out as (a < (1 + b)).
            if (value is IBinaryExpression) {
                IBinaryExpression expr = value as IBinaryExpression;
                formatter.Write("(");

                WriteExpression(expr.Left, formatter);

                switch (expr.Operator) {
                    case BinaryOperator.LessThan: {
                            formatter.Write(" < ");
                            break;
                        }
                    case BinaryOperator.LessThanOrEqual: {
                            formatter.Write(" <= ");
                            break;
                        }
                    case BinaryOperator.GreaterThan: {
                            formatter.Write(" > ");
                            break;
                        }
                    case BinaryOperator.GreaterThanOrEqual: {
                            formatter.Write(" >= ");
                            break;
                        }
                    case BinaryOperator.Add: {
                            formatter.Write(" + ");
                            break;
                        }
                    case BinaryOperator.Subtract: {
                            formatter.Write(" - ");
                            break;
                        }
                    // The default label's position among the cases does not affect matching in C#;
                    // only operators without a case of their own reach it.
                    default: {
                            formatter.Write(" <Unknown BinaryOperator> ");
                            break;
                        }
                    // Identity and value equality both map to the same F# operator, as do the two
                    // inequality kinds below.
                    case BinaryOperator.IdentityEquality:
                    case BinaryOperator.ValueEquality: {
                            formatter.Write("=");
                            break;
                        }
                    case BinaryOperator.IdentityInequality:
                    case BinaryOperator.ValueInequality: {
                            formatter.Write(" <> ");
                            break;
                        }
                }

                WriteExpression(expr.Right, formatter);

                formatter.Write(")");
                return;
            }

            if (value is IArgumentReferenceExpression) {
                IArgumentReferenceExpression expr = value as IArgumentReferenceExpression;
                formatter.Write(expr.Parameter.Name);
                return;
            }

            // Invocations are tried in order as a complete literal list, a single cons, an empty
            // list, and finally a general call written as the method followed by space-separated
            // arguments.
            if (value is IMethodInvokeExpression) {
                IMethodInvokeExpression expr = value as IMethodInvokeExpression;

                // Non-null only when the whole cons chain ends in a nil call; e.g. ListCons(1,
                // ListCons(2, ListNil())) collects the two heads and is written as [1; 2].
                ArrayList list = LiteralListItems(expr);

                if (list != null) {
                    formatter.Write("[");
                    bool first = true;
                    foreach (IExpression e in list) {
                        if (first)
                            first = false;
                        else
                            formatter.Write("; ");
                        WriteExpression(e, formatter);
                    }
                    formatter.Write("]");
                    return;
                }

                // Reached when a cons chain does not end in nil, for example when the tail is a
                // variable; head and tail are then joined with the :: keyword without brackets.
                if (CallingLibraryMethod(expr, 2, "ListCons")) {
                    WriteExpression(expr.Arguments[0], formatter);
                    formatter.Write(" ");
                    formatter.WriteKeyword("::");
                    formatter.Write(" ");
                    WriteExpression(expr.Arguments[1], formatter);
                    return;
                }

                // A bare nil call is not collected by LiteralListItems, because its loop needs a
                // two-argument cons first, so it is handled here as [].
                if (CallingLibraryMethod(expr, 0, "ListNil")) {
                    formatter.Write("[]");
                    return;
                }

                WriteExpression(expr.Method, formatter);

                formatter.Write(" ");
                bool f = true;

                foreach (IExpression e in expr.Arguments) {
                    if (f)
                        f = false;
                    else
                        formatter.Write(" ");
                    WriteExpression(e, formatter);
                }
                return;
            }

            // Method references to Add on types named Set`1 or Map`2 are written as the SetAdd and
            // MapAdd keywords followed by a space; all others are written by their plain method
            // name.
            if (value is IMethodReferenceExpression) {
                IMethodReferenceExpression expr = value as IMethodReferenceExpression;

                string name = expr.Method.Name;
                // Declaring types that are not ITypeReference skip the special cases and fall
                // through to the plain name.
                ITypeReference te = expr.Method.DeclaringType as ITypeReference;

                if (te != null) {
                    if (te.Name == "Set`1" && name == "Add") {
                        formatter.WriteKeyword("SetAdd");
                        formatter.Write(" ");
                        return;
                    } else if (te.Name == "Map`2" && name == "Add") {
                        formatter.WriteKeyword("MapAdd");
                        formatter.Write(" ");
                        return;
                    }
                }

                formatter.Write(name);
                return;
            }

            if (value is IConditionExpression) {
                IConditionExpression expr = value as IConditionExpression;
                WriteConditionExpression(expr, formatter);
                return;
            }

            if (value is IFieldReferenceExpression) {
                WriteFieldReferenceExpression(value as IFieldReferenceExpression, formatter);
                return;
            }

            if (value is IObjectCreateExpression) {
                WriteObjectCreateExpression(value as IObjectCreateExpression, formatter);
                return;
            }

            if (value is IPropertyReferenceExpression) {
                IPropertyReferenceExpression expr = value as IPropertyReferenceExpression;
                formatter.Write(expr.Property.Name);
                return;
            }

            if (value is IVariableReferenceExpression) {
                IVariableReferenceExpression expr = value as IVariableReferenceExpression;
                // The variable reference is resolved to its declaration to obtain the name.
                formatter.Write(expr.Variable.Resolve().Name);
                return;
            }


            formatter.Write("<Unresolved Expression>");
        }

        /// <summary>
        /// Writes a lambda only for an argument-less creation of a declared type whose base type is
        /// named ArrowType`2 and whose Invoke method, once translated, is a single return of a
        /// method call; e.g. Invoke(x) returning f x becomes (fun x -&gt;f x). Any other creation
        /// writes nothing. Needs m_Translator to be set.
        /// </summary>
        private void WriteObjectCreateExpression(IObjectCreateExpression expression, IFormatter formatter) {
            if (expression.Arguments.Count == 0) {
                ITypeDeclaration td = expression.Type as ITypeDeclaration;

                if (td != null && td.BaseType.Name == "ArrowType`2") {
                    foreach (IMethodDeclaration md in td.Methods) {
                        if (md.Name == "Invoke") {
                            // Only the body is taken from the translated declaration; parameter
                            // names are read from the untranslated md below.
                            IMethodDeclaration m = m_Translator.TranslateMethodDeclaration(md);
                            if (m.Body is IBlockStatement) {
                                IBlockStatement b = m.Body as IBlockStatement;
                                if (b.Statements.Count == 1)
                                    if (b.Statements[0] is IMethodReturnStatement) {
                                        IMethodReturnStatement r = b.Statements[0] as IMethodReturnStatement;
                                        if (r != null)
                                            if (r.Expression is IMethodInvokeExpression) {
                                                IMethodInvokeExpression i = r.Expression as IMethodInvokeExpression;
                                                if (i != null) {
                                                    formatter.Write("(");
                                                    formatter.WriteKeyword("fun");
                                                    formatter.Write(" ");
                                                    foreach (IParameterDeclaration pd in md.Parameters) {
                                                        formatter.Write(pd.Name);
                                                        formatter.Write(" ");
                                                    }
                                                    formatter.Write("->");
                                                    WriteExpression(i, formatter);
                                                    formatter.Write(")");
                                                    return;
                                                }
                                            }
                                    }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Matches on argument count and method name only; the declaring type is not checked, and
        /// calls whose target is not a method reference never match.
        /// </summary>
        bool CallingLibraryMethod(IMethodInvokeExpression call, int count, string name) {
            if (call.Arguments.Count == count) {
                IMethodReferenceExpression m = call.Method as IMethodReferenceExpression;
                if (m != null && m.Method.Name == name)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Walks a chain of two-argument ListCons calls through their second argument, collecting
        /// the heads in order. It returns them as soon as a tail is a zero-argument ListNil call,
        /// and null if the chain breaks, so a partial list is never written as a literal.
        /// </summary>
        ArrayList LiteralListItems(IMethodInvokeExpression call) {
            ArrayList l = new ArrayList();
            // The loop also stops at a tail that is not a method invocation, since the as-cast
            // then gives null.
            while (call != null && CallingLibraryMethod(call, 2, "ListCons")) {
                l.Add(call.Arguments[0]);
                call = call.Arguments[1] as IMethodInvokeExpression;
                if (call != null && CallingLibraryMethod(call, 0, "ListNil"))
                    return l;
            }

            return null;
        }

        /// <summary>
        /// Substitutes a field's assigned value for the field reference when the target type's name
        /// starts with FieldType and the field name contains the given marker text. The value is
        /// found by translating the type's get_Value method and searching its expression statements
        /// for an assignment whose target equals this reference. Without a translator or a match it
        /// writes "&lt;FieldRef&gt;".
        /// </summary>
        private void WriteFieldReferenceExpression(IFieldReferenceExpression fieldRef, IFormatter formatter) {
            if (m_Translator != null) {
                ITypeReferenceExpression tr = fieldRef.Target as ITypeReferenceExpression;

                if (tr != null && tr.Type.Name.StartsWith("FieldType") && fieldRef.Field.Name.IndexOf("` xx") >= 0) {
                    ITypeDeclaration decl = tr.Type.Resolve();

                    foreach (IMethodDeclaration m in decl.Methods) {
                        if (m.Name == "get_Value") {
                            IMethodDeclaration dm = m_Translator.TranslateMethodDeclaration(m);

                            if (dm.Body is IBlockStatement) {
                                foreach (IStatement s in (dm.Body as IBlockStatement).Statements) {
                                    if (s is IExpressionStatement) {
                                        IAssignExpression a = (s as IExpressionStatement).Expression as IAssignExpression;
                                        // Follows chained assignments such as x = y = e through
                                        // their right sides and stops at the link whose target is
                                        // this field, so the value written is that link's
                                        // right-hand side.
                                        while (a != null) {
                                            if (a.Target.Equals(fieldRef))
                                                break;
                                            a = a.Expression as IAssignExpression;
                                        }
                                        if (a != null) {
                                            WriteExpression(a.Expression, formatter);
                                            return;
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            formatter.Write("<FieldRef>");
        }

        /// <summary>
        /// Written on one line without parentheses, as if cond then a else b.
        /// </summary>
        private void WriteConditionExpression(IConditionExpression expr, IFormatter formatter) {
            formatter.WriteKeyword("if");
            formatter.Write(" ");
            WriteExpression(expr.Condition, formatter);
            formatter.Write(" ");
            formatter.WriteKeyword("then");
            formatter.Write(" ");
            WriteExpression(expr.Then, formatter);
            formatter.Write(" ");
            formatter.WriteKeyword("else");
            formatter.Write(" ");
            WriteExpression(expr.Else, formatter);
        }

        public void WriteFieldDeclaration(IFieldDeclaration value) {
            NotImplementedMessage();
        }

        /// <summary>
        /// Writes "let rec name p1 p2 =" and, when the body is a block, the indented body followed
        /// by a line break; a null or non-block body leaves only the header.
        /// </summary>
        public void WriteMethodDeclaration(IMethodDeclaration value) {
            if (value == null)
                throw new ArgumentNullException("value");

            string name = value.Name;

            m_Formatter.WriteKeyword("let");
            m_Formatter.Write(" ");
            m_Formatter.WriteKeyword("rec");
            m_Formatter.Write(" ");
            m_Formatter.Write(name);
            m_Formatter.Write(" ");
            WriteParameters(value.Parameters);
            m_Formatter.Write("=");
            m_Formatter.WriteLine();

            IBlockStatement body = value.Body as IBlockStatement;
            if (body != null) {
                m_Formatter.WriteIndent();
                WriteMethodBody(body, value);
                m_Formatter.WriteOutdent();
                m_Formatter.WriteLine();
            }
        }

        /// <summary>
        /// The body is first rewritten by ExpressionizeTree and cast back to a block, so the
        /// transform must return one. Three shapes follow: a single return is written as its
        /// expression; leading variable-declaring assignments plus a final return become let lines
        /// and then the expression; anything else is wrapped in a generated let with a trailer
        /// chosen by the return type.
        /// </summary>
        private void WriteMethodBody(IBlockStatement body, IMethodDeclaration context) {
            ExpressionizeTree xTree = new ExpressionizeTree();
            body = (IBlockStatement)xTree.TransformBlockStatement(body);

            if (body.Statements.Count == 1 && body.Statements[0] is IMethodReturnStatement) {
                WriteExpression(((IMethodReturnStatement)body.Statements[0]).Expression, m_Formatter);
                return;
            }

            // Checked in two passes: a dry run with a null formatter decides whether every
            // statement before the last declares a variable, and only then is anything written, so
            // no partial output appears when the shape does not fit.
            if (body.Statements.Count > 1 && body.Statements[body.Statements.Count - 1] is IMethodReturnStatement) {
                bool simple = true;

                for (int i = 0; i < body.Statements.Count - 1; i++) {
                    // Once one statement fails the test, the remaining ones are not examined.
                    if (!simple)
                        break;
                    simple &= ProcessedAsPotentialLet(body.Statements[i], null);
                }

                if (simple) {
                    // In this pass the last statement is the only one that ProcessedAsPotentialLet
                    // rejects, and it was checked above to be a return, so the cast holds.
                    foreach (IStatement s in body.Statements) {
                        if (!ProcessedAsPotentialLet(s, m_Formatter))
                            WriteExpression(((IMethodReturnStatement)s).Expression, m_Formatter);
                    }
                    return;
                }
            }

            // Fallback: the whole block goes under a fresh binding, e.g. let v3= with the block
            // indented, then "in v3 fin".
            string var = WriteNewLet(m_Formatter);
            m_Formatter.WriteLine();
            m_Formatter.WriteIndent();

            WriteBlockStatement(body, m_Formatter);
            m_Formatter.WriteOutdent();
            m_Formatter.WriteLine();

            m_Formatter.WriteKeyword("in");
            m_Formatter.Write(" " + var + " ");
            m_Formatter.WriteKeyword("fin");
            m_Formatter.WriteLine();

            // The trailer depends only on whether the declared return type is named
            // FSharpTypeFunc`2.
            ITypeReference tr = context.ReturnType.Type as ITypeReference;
            if (tr != null && tr.Name == "FSharpTypeFunc`2") {
                m_Formatter.Write("_ctr_1");
                m_Formatter.WriteLine();
                m_Formatter.Write("(fun _arg -> _arg)");
            } else {
                m_Formatter.Write("new ");
                m_Formatter.WriteLine();
                m_Formatter.Write("FSharpTypeAdapterBase<_,_>()");
            }
        }

        /// <summary>
        /// Turns a statement list into nested let bindings. Declaring assignments become plain let
        /// lines; every other statement gets its own generated let, and unless it is the last
        /// statement that binding is closed with "in v fin" plus an opening parenthesis and one
        /// extra indent. An empty block writes " true" and a single return writes only its
        /// expression.
        /// </summary>
        private void WriteBlockStatement(IBlockStatement value, IFormatter formatter) {
            if (value.Statements.Count == 0) {
                formatter.Write(" true");
                return;
            }

            int left = value.Statements.Count;

            if (left == 1 && value.Statements[0] is IMethodReturnStatement) {
                WriteExpression(((IMethodReturnStatement)value.Statements[0]).Expression, formatter);
                return;
            }

            // Counts the indents opened for non-final statements so they can be closed after the
            // loop.
            int letsAt = 0;
            foreach (IStatement s in value.Statements) {
                if (ProcessedAsPotentialLet(s, formatter)) {
                    // skip it
                    left--;
                } else {
                    // Each fresh name comes from the instance-wide counter, so names are unique
                    // across the whole writer, not only within this block.
                    string var = WriteNewLet(formatter);
                    WriteStatement(s, formatter);
                    formatter.WriteLine();
                    left--;

                    // For the last statement the bound name itself is the block's value; e.g. two
                    // plain statements give let v1= ... in v1 fin ( ... let v2= ... v2.
                    if (left == 0)
                        formatter.Write(var);
                    else {
                        formatter.WriteKeyword("in");
                        formatter.Write(" " + var + " ");
                        formatter.WriteKeyword("fin");
                        formatter.WriteLine();

                        formatter.Write("( "); formatter.WriteLine();
                        formatter.Write("  "); formatter.WriteLine();
 formatter.WriteIndent();

                        letsAt++;
                    }
                }
            }

            // Starts at 0, so every indent opened by the loop is closed here; for
            // example, three nested lets push three indents and pop three here.
            for (int i = 0; i < letsAt; i++)
                formatter.WriteOutdent();

        }

        /// <summary>
        /// Recognises an expression statement that assigns to a variable declaration, such as int x
        /// = e. With a null formatter it only answers the question; with a formatter it also writes
        /// "let x=" followed by the value and a newline, so one test serves as both dry run and
        /// writer.
        /// </summary>
        private bool ProcessedAsPotentialLet(IStatement statement, IFormatter formatter) {
            IExpressionStatement es = statement as IExpressionStatement;
            if (es != null) {
                IAssignExpression a = es.Expression as IAssignExpression;
                if (a != null) {
                    IVariableDeclarationExpression v = a.Target as IVariableDeclarationExpression;
                    if (v != null) {
                        if (formatter != null) {
                            formatter.WriteKeyword("let");
                            formatter.Write(" " + v.Variable.Name + "=");
                            WriteExpression(a.Expression, formatter);
                            formatter.WriteLine();
                        }
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Handles blocks, conditions, returns and comments; any other statement kind writes
        /// "&lt;Unknown Statement&gt;".
        /// </summary>
        private void WriteStatement(IStatement value, IFormatter formatter) {

            if (value is IBlockStatement) {
                WriteBlockStatement(value as IBlockStatement, formatter);
                return;
            }

            if (value is IConditionStatement) {
                WriteConditionStatement(value as IConditionStatement, formatter);
                return;
            }

            if (value is IMethodReturnStatement) {
                IMethodReturnStatement expr = value as IMethodReturnStatement;
                formatter.Write("return");
                WriteExpression(expr.Expression, formatter);
                formatter.Write(")");
                return;
            }

            // Comment text is placed between F# block-comment delimiters unchanged.
            if (value is ICommentStatement) {
                ICommentStatement expr = value as ICommentStatement;
                formatter.Write("(*");
                formatter.Write(expr.Comment.Text);
                formatter.Write("*)");
                return;
            }

            formatter.Write("<Unknown Statement>");
        }

        /// <summary>
        /// Never reset, so a second method written by the same instance continues numbering where
        /// the first stopped, e.g. v4 after v3.
        /// </summary>
        int counter = 0;
        string NextVar() {
            counter++;
            return "v" + counter;
        }

        /// <summary>
        /// Returns the name so the caller can refer to it later in "in ... fin" or as the block's
        /// final value.
        /// </summary>
        private string WriteNewLet(IFormatter formatter) {
            string var = NextVar();
            formatter.WriteKeyword("let");
            // A space is written after the let keyword, so the output reads "let v1=".
            formatter.Write(" " + var);
            formatter.Write("=");
            return var;
        }

        /// <summary>
        /// Opens an indent before the if and closes it after the else branch, with separate indent
        /// and outdent pairs around each branch, so the formatter's indent level is unchanged on
        /// return.
        /// </summary>
        private void WriteConditionStatement(IConditionStatement value, IFormatter formatter) {
            formatter.WriteLine();
            formatter.WriteIndent();
            formatter.WriteKeyword("if");
            formatter.Write(" ");
            WriteExpression(value.Condition, formatter);
            formatter.WriteLine();
            formatter.WriteKeyword("then");
            formatter.Write(" ");
            formatter.WriteLine();
            formatter.WriteIndent();

            WriteStatement(value.Then, formatter);
            formatter.WriteOutdent();

            formatter.WriteLine();

            // A missing or empty else still produces an else branch, written as else true, so
            // every if has both branches.
            if (value.Else != null && value.Else.Statements.Count > 0) {
                formatter.WriteKeyword("else");
                formatter.Write(" ");
                formatter.WriteIndent();

                WriteStatement(value.Else, formatter);
                formatter.WriteOutdent();
            } else {
                formatter.WriteKeyword("else");
                formatter.Write(" true");
            }
            formatter.WriteOutdent();
        }

        /// <summary>
        /// Curried style: names only, each followed by a space, with no types or separators.
        /// </summary>
        private void WriteParameters(IParameterDeclarationCollection parameters) {
            foreach (IParameterDeclaration parameter in parameters) {
                m_Formatter.Write(parameter.Name);
                m_Formatter.Write(" ");
            }
        }

        public void WriteModule(IModule value) {
            NotImplementedMessage();
        }

        public void WriteModuleReference(IModuleReference value) {
            NotImplementedMessage();
        }

        /// <summary>
        /// Only the namespace with an empty name has its types written, each as top level; any
        /// named namespace gets the placeholder.
        /// </summary>
        public void WriteNamespace(INamespace value) {
            if (value.Name != "")
                NotImplementedMessage();
            else {
                foreach (ITypeDeclaration type in value.Types) {
                    WriteTypeDeclaration(type, true);
                }
            }
        }

        /// <summary>
        /// Writes a property only if it carries an ItemStructureAttribute whose single argument
        /// references a field named ItemId of type ConstructorCase; it then writes "let Name=" and
        /// the getter's transformed body as an indented block. Other properties write nothing, and
        /// the first match with a block getter ends the method.
        /// </summary>
        public void WritePropertyDeclaration(IPropertyDeclaration value) {
            foreach (ICustomAttribute a in value.Attributes) {
                // A constructor that does not resolve gives no declaring type, so that attribute
                // is skipped.
                IMethodReference c = a.Constructor.Resolve();
                ITypeReference t = c != null ? c.DeclaringType as ITypeReference : null;
                if (t != null && t.Name == "ItemStructureAttribute") {
                    if (a.Arguments.Count == 1) {
                        IExpression n = a.Arguments[0];
                        if (n is IFieldReferenceExpression) {
                            IFieldReferenceExpression var = n as IFieldReferenceExpression;
                            if (var.Field.Name == "ItemId") {
                                ITypeReference v = var.Field.FieldType as ITypeReference;
                                if (v != null && v.Name == "ConstructorCase") {
                                    m_Formatter.WriteKeyword("let");
                                    m_Formatter.Write(" ");
                                    m_Formatter.Write(value.Name);
                                    m_Formatter.Write("=");
                                    // The getter is resolved to its declaration; a getter without
                                    // a block body leaves only the "let Name=" header and the
                                    // attribute loop continues.
                                    IBlockStatement blockStmt = value.GetMethod.Resolve().Body as IBlockStatement;
                                    if (blockStmt != null) {
                                        ExpressionizeTree xTree = new ExpressionizeTree();
                                        blockStmt = (IBlockStatement)xTree.TransformBlockStatement(blockStmt);

                                        m_Formatter.WriteIndent();
                                        WriteBlockStatement(blockStmt, m_Formatter);
                                        m_Formatter.WriteOutdent();
                                        return;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        public void WriteResource(IResource value) {
            NotImplementedMessage();
        }

        public void WriteStatement(IStatement value) {
            WriteStatement(value, m_Formatter);
        }

        public void WriteTypeDeclaration(ITypeDeclaration value) {
            WriteTypeDeclaration(value, true);
        }

        /// <summary>
        /// Tries first to write the type as a union: this needs an ItemStructureAttribute whose one
        /// argument references a field named Type of type ConstructorCase, and a nested type named
        /// Item. Each field of Item names a case, and a nested type with that name, or with get-
        /// before it, supplies a ctor whose parameters become the case's "of" list. Otherwise
        /// nested types, at top level only, and then methods are written.
        /// </summary>
        public void WriteTypeDeclaration(ITypeDeclaration value, bool topLevel) {
            foreach (ICustomAttribute a in value.Attributes) {
                IMethodReference c = a.Constructor.Resolve();

                if (c != null) {
                    ITypeReference t = c.DeclaringType as ITypeReference;
                    if (t != null && t.Name == "ItemStructureAttribute") {
                        if (a.Arguments.Count == 1) {
                            IExpression n = a.Arguments[0];
                            if (n is IFieldReferenceExpression) {
                                IFieldReferenceExpression var = n as IFieldReferenceExpression;
                                if (var.Field.Name == "Type") {
                                    ITypeReference v = var.Field.FieldType as ITypeReference;
                                    if (v != null && v.Name == "ConstructorCase") {
                                        foreach (ITypeDeclaration td in value.NestedTypes) {
                                            if (td.Name == "Item") {
                                                m_Formatter.WriteKeyword("type");
                                                // Each generic parameter is written with a leading
                                                // apostrophe straight after the keyword, e.g.
                                                // parameters a and b give 'a'b.
                                                if (value.GenericArguments != null && value.GenericArguments.Count > 0) {
                                                    foreach (IGenericParameter p in value.GenericArguments) {
                                                        m_Formatter.Write("'");
                                                        m_Formatter.Write(p.Name);
                                                    }
                                                }
                                                m_Formatter.Write(" ");
                                                m_Formatter.Write(value.Name);
                                                m_Formatter.Write("=");
                                                m_Formatter.WriteLine();
                                                m_Formatter.WriteIndent();

                                                foreach (IFieldDeclaration f in td.Fields) {
                                                    string name = f.Name;

                                                    foreach (ITypeDeclaration ntd in value.NestedTypes) {
                                                        // Several matching nested types or several ctor
                                                        // methods each write their own case line, so one
                                                        // field can yield more than one case.
                                                        if (ntd.Name == name || ntd.Name == "get-" + name) {
                                                            foreach(IMethodDeclaration md in ntd.Methods) {
                                                                if (md.Name == "ctor") {
                                                                    m_Formatter.Write("|");
                                                                    m_Formatter.Write(" ");
                                                                    m_Formatter.Write(name);
                                                                    m_Formatter.Write(" ");

                                                                    Boolean first = true;

                                                                    // The first parameter is preceded by "of", later
                                                                    // ones by " * "; a type reference is written
                                                                    // namespace-qualified, e.g. System.Int32. A ctor
                                                                    // without parameters writes just the bar and the
                                                                    // case name.
                                                                    foreach (IParameterDeclaration pd in md.Parameters) {
                                                                        if (!first)
                                                                            m_Formatter.Write(" * ");
                                                                        else {
                                                                            m_Formatter.WriteKeyword("of");
                                                                            m_Formatter.Write(" ");
                                                                        }

                                                                        ITypeReference tr = pd.ParameterType as ITypeReference;
                                                                        IGenericArgument ga = pd.ParameterType as IGenericArgument;

                                                                        if (tr != null) {
                                                                            m_Formatter.Write(tr.Namespace);
                                                                            m_Formatter.Write(".");
                                                                            m_Formatter.Write(tr.Name);
                                                                        }

                                                                        if (ga != null) {
                                                                            // A generic argument is mapped back to its parameter
                                                                            // by position in its owner's generic argument list
                                                                            // to get the parameter's name.
                                                                            IGenericParameter tp = ga.Owner.GenericArguments[ga.Position] as IGenericParameter;
                                                                            m_Formatter.Write(" '");
                                                                            m_Formatter.Write(tp.Name);
                                                                        }

                                                                        first = false;
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }

                                                m_Formatter.WriteLine();
                                                m_Formatter.WriteOutdent();
                                                // Returning here skips the nested-type and method
                                                // output for types written as unions.
                                                return;
                                            }
                                        }
                                    }
                                }
                            }

                        }
                    }
                }


            }

            // Only the outermost call descends, passing false, so nested types of nested types are
            // not written.
            if (topLevel) {
                foreach (ITypeDeclaration n in value.NestedTypes) {
                    m_Formatter.WriteLine();
                    WriteTypeDeclaration(n, false);
                }
            }

            foreach (IMethodDeclaration m in value.Methods) {
                // Constructors and Invoke methods are left out of the method listing.
                if (m.Name != "ctor" && m.Name != "Invoke") { 
                    m_Formatter.WriteLine(); 
                    WriteMethodDeclaration(m);
                }
            }
        }


        /// <summary>
        /// Must be called before writing field references or object creations that match their
        /// patterns, since those paths translate method declarations through it.
        /// </summary>
        public void SetTranslator(ITranslator translator) {
            m_Translator = translator;
        }

        /// <summary>
        /// Used by every public entry point; private writers receive their formatter as a
        /// parameter, which in the shown calls is this one or, for the dry-run check, null.
        /// </summary>
        readonly IFormatter m_Formatter;
        readonly ILanguageWriterConfiguration m_Configuration;
        /// <summary>
        /// Null until SetTranslator runs; read by the field-reference and object-creation writers.
        /// </summary>
        ITranslator m_Translator;
    }
}
