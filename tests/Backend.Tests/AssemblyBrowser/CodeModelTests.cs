using Reflector.CodeModel;
using Reflector.CodeModel.Memory;
using Reflector.CodeModel.Visitor;
using System.Linq;
using Xunit;

namespace Backend.Tests.AssemblyBrowser
{
    // The browser's code model: the decompiler copies a type with Cloner before it rewrites it,
    // so the copy must own its members and leave the source as it was.
    public class CodeModelTests
    {
        private static TypeDeclaration SampleType(out MethodDeclaration add)
        {
            TypeDeclaration calc = new TypeDeclaration();
            calc.Name = "Calc";
            calc.Namespace = "Sample";
            add = new MethodDeclaration();
            add.Name = "Add";
            add.DeclaringType = calc;
            add.ReturnType = new MethodReturnType();
            ParameterDeclaration a = new ParameterDeclaration();
            a.Name = "a";
            add.Parameters.Add(a);
            calc.Methods.Add(add);
            return calc;
        }

        [Fact]
        public void Cloner_CopiesTheMembersOfAType_AndPointsThemAtTheCopy()
        {
            MethodDeclaration add;
            TypeDeclaration calc = SampleType(out add);

            ITypeDeclaration copy = new Cloner(false, false, true, false, false).TransformTypeDeclaration(calc);

            Assert.NotSame(calc, copy);
            Assert.Equal("Sample", copy.Namespace);
            IMethodDeclaration copiedAdd = copy.Methods[0];
            Assert.NotSame(add, copiedAdd);
            Assert.Equal("Add", copiedAdd.Name);
            Assert.Same(copy, copiedAdd.DeclaringType);
            Assert.Equal("a", copiedAdd.Parameters[0].Name);
            Assert.NotSame(add.Parameters[0], copiedAdd.Parameters[0]);
            // The source keeps its own method and parameter.
            Assert.Same(add, calc.Methods[0]);
            Assert.Same(calc, add.DeclaringType);
        }

        [Fact]
        public void Cloner_InShallowMode_CopiesNoMembers()
        {
            MethodDeclaration add;
            TypeDeclaration calc = SampleType(out add);

            ITypeDeclaration copy = new Cloner().TransformTypeDeclaration(calc);

            Assert.Equal("Calc", copy.Name);
            Assert.Equal(0, copy.Methods.Count);
            Assert.Equal(1, calc.Methods.Count);
        }

        [Fact]
        public void Cloner_CopiesALambdaThatReadsAFieldOfItsParameter_AndPointsTheCopyAtItsOwnParameter()
        {
            // p => p.Name
            VariableDeclaration p = new VariableDeclaration();
            p.Name = "p";
            FieldReferenceExpression read = new FieldReferenceExpression();
            FieldReference name = new FieldReference();
            name.Name = "Name";
            read.Field = name;
            VariableReferenceExpression target = new VariableReferenceExpression();
            target.Variable = p;
            read.Target = target;
            LambdaExpression lambda = new LambdaExpression();
            lambda.Parameters.Add(p);
            lambda.Body = read;

            ILambdaExpression copy = (ILambdaExpression)new Cloner().TransformExpression(lambda);

            IVariableDeclaration copiedP = copy.Parameters[0];
            Assert.NotSame(p, copiedP);
            IFieldReferenceExpression copiedRead = (IFieldReferenceExpression)copy.Body;
            Assert.NotSame(target, copiedRead.Target);
            Assert.Same(copiedP, ((IVariableReferenceExpression)copiedRead.Target).Variable.Resolve());
            // The source lambda still reads its own parameter.
            Assert.Same(p, target.Variable);
        }

        [Fact]
        public void IfStatementsWithoutAnElse_CompareByConditionAndBranches()
        {
            ConditionStatement first = IfTrue();
            ConditionStatement second = IfTrue();

            Assert.True(first.Equals(second));

            second.Else = new BlockStatement();
            second.Else.Statements.Add(new BreakStatement());
            Assert.False(first.Equals(second));
            Assert.False(second.Equals(first));
        }

        private static ConditionStatement IfTrue()
        {
            ConditionStatement statement = new ConditionStatement();
            LiteralExpression condition = new LiteralExpression();
            condition.Value = true;
            statement.Condition = condition;
            statement.Then = new BlockStatement();
            return statement;
        }

        [Fact]
        public void ErrorWithFormat_WithTooFewArguments_DoesNotThrow()
        {
            // A bad format is the logger's own problem: it is logged, not thrown to the caller.
            global::EventLogging.Log.ErrorWithFormat("Browser", new System.Exception("boom"), "{0} {1}", "only one");
        }

        [Fact]
        public void UsingNamespaceVisitor_ImportsTheNamespaceOfAGenericArgument()
        {
            // Other.Item in List<Other.Item> items
            TypeReference item = new TypeReference();
            item.Name = "Item";
            item.Namespace = "Other";
            TypeReference list = new TypeReference();
            list.Name = "List`1";
            list.Namespace = "System.Collections.Generic";
            list.GenericArguments.Add(item);
            FieldDeclaration field = new FieldDeclaration();
            field.Name = "items";
            field.FieldType = list;

            Reflector.Application.Languages.UsingNamespaceVisitor visitor = new Reflector.Application.Languages.UsingNamespaceVisitor();
            visitor.VisitFieldDeclaration(field);

            Assert.Contains("Other", visitor.Namespaces.Cast<string>());
            Assert.Contains("System.Collections.Generic", visitor.Namespaces.Cast<string>());
        }

        [Fact]
        public void FSharpWriter_SeparatesAGeneratedLetFromItsName()
        {
            CommentStatement note = new CommentStatement();
            Comment text = new Comment();
            text.Text = "x";
            note.Comment = text;
            BlockStatement block = new BlockStatement();
            block.Statements.Add(note);
            TextOnlyFormatter output = new TextOnlyFormatter();

            new Reflector.Application.Languages.FSharpLanguageWriter(output, null).WriteStatement(block);

            Assert.StartsWith("let v1=(*x*)", output.ToString());
        }

        private class TextOnlyFormatter : IFormatter
        {
            private readonly System.Text.StringBuilder text = new System.Text.StringBuilder();
            public override string ToString() { return this.text.ToString(); }
            public void Write(string value) { this.text.Append(value); }
            public void WriteKeyword(string value) { this.text.Append(value); }
            public void WriteLiteral(string value) { this.text.Append(value); }
            public void WriteComment(string value) { this.text.Append(value); }
            public void WriteDeclaration(string value) { this.text.Append(value); }
            public void WriteDeclaration(string value, object target) { this.text.Append(value); }
            public void WriteReference(string value, string description, object target) { this.text.Append(value); }
            public void WriteIndent() { }
            public void WriteOutdent() { }
            public void WriteLine() { this.text.Append("\n"); }
            public void WriteProperty(string name, string value) { }
        }

        [Fact]
        public void FileResourceWithAnOffset_ReadsTheLengthPrefixedBytesAtThatOffset()
        {
            string file = System.IO.Path.GetTempFileName();
            try
            {
                System.IO.File.WriteAllBytes(file, new byte[] { 0xAA, 0xBB, 0xCC, 0xDD, 3, 0, 0, 0, 1, 2, 3 });
                FileResource resource = new FileResource();
                resource.Location = file;
                resource.Offset = 4;

                Assert.Equal(new byte[] { 1, 2, 3 }, new Reflector.Application.ResourceInformation(resource).Value);
            }
            finally
            {
                System.IO.File.Delete(file);
            }
        }

        [Fact]
        public void PermissionSetXml_WithTextBetweenElements_IsReadToTheEnd()
        {
            System.Threading.Tasks.Task<Reflector.CodeModel.Assembly.XmlElement> load = System.Threading.Tasks.Task.Run(
                () => Reflector.CodeModel.Assembly.XmlParser.Load("<PermissionSet class=\"x\"><IPermission/>text<IPermission/></PermissionSet>"));

            Assert.True(load.Wait(10000));
            Assert.Equal(2, load.Result.Elements.Count);
        }

        [Fact]
        public void ForStatementWithoutInitializerOrIncrement_PrintsEmptyParts()
        {
            // for (; true; ) { }
            ForStatement loop = new ForStatement();
            LiteralExpression condition = new LiteralExpression();
            condition.Value = true;
            loop.Condition = condition;
            loop.Body = new BlockStatement();

            Assert.StartsWith("for (; True; )", loop.ToString());
        }

        [Fact]
        public void LambdasWithTheSameParametersButDifferentBodies_AreNotEqual()
        {
            Assert.False(LambdaReturning(1).Equals(LambdaReturning(2)));
            Assert.True(LambdaReturning(1).Equals(LambdaReturning(1)));
        }

        private static LambdaExpression LambdaReturning(int value)
        {
            // () => value
            LiteralExpression body = new LiteralExpression();
            body.Value = value;
            LambdaExpression lambda = new LambdaExpression();
            lambda.Body = body;
            return lambda;
        }

        [Fact]
        public void TypeDeclarationCollection_RaisesCollectionChangedOncePerRemove_AndOnReplace()
        {
            TypeDeclarationCollection types = new TypeDeclarationCollection();
            TypeDeclaration first = new TypeDeclaration();
            first.Name = "First";
            first.Namespace = "Sample";
            TypeDeclaration second = new TypeDeclaration();
            second.Name = "Second";
            second.Namespace = "Sample";
            types.Add(first);
            types.Add(second);
            int changes = 0;
            types.CollectionChanged += delegate { changes++; };

            types.Remove(first);
            Assert.Equal(1, changes);

            types[0] = first;
            Assert.Equal(2, changes);
        }

        [Fact]
        public void MethodReferenceExpressionsWithoutATarget_PrintTheName_AndCompareEqual()
        {
            MethodReference run = new MethodReference();
            run.Name = "Run";
            MethodReferenceExpression first = new MethodReferenceExpression();
            first.Method = run;
            MethodReferenceExpression second = new MethodReferenceExpression();
            second.Method = run;

            Assert.Equal("Run", first.ToString());
            Assert.True(first.Equals(second));
        }

        [Fact]
        public void ExpressionizeTree_LeavesBareReturnsOfAVoidBodyAsStatements()
        {
            // if (true) return; return;
            ConditionStatement ifTrue = IfTrue();
            ifTrue.Else = new BlockStatement();
            ifTrue.Then.Statements.Add(new MethodReturnStatement());
            BlockStatement body = new BlockStatement();
            body.Statements.Add(ifTrue);
            body.Statements.Add(new MethodReturnStatement());

            IBlockStatement result = (IBlockStatement)new Reflector.Disassembler.ExpressionizeTree().TransformBlockStatement(body);

            Assert.Equal(2, result.Statements.Count);
            Assert.Null(((IMethodReturnStatement)result.Statements[1]).Expression);
        }

        [Fact]
        public void AssemblyPath_ExpandsEnvironmentVariables()
        {
            System.Environment.SetEnvironmentVariable("BACKEND_T114_DIR", "/tmp/libs");
            Assert.Equal("/tmp/libs/a.dll",
                global::Reflector.Util.EnvironmentVariable.ExpandEnvironmentVariables("%BACKEND_T114_DIR%/a.dll"));
        }
    }
}
