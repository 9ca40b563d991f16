/*
 * Turns calls whose first argument is a recorded field reference into dynamic expression nodes, in
 * two phases. In the first phase, the Process...Call overloads that take an IConditionStatement
 * read the arguments of a second call (method2). For each field reference they store what to
 * build: a member name, an operator, a conversion type or an index flag. They also store the IL
 * offsets that IlOffsetCollectionVisitor gathers from the condition statement, and the positions
 * found by ProcessSiteArgumentFlagsToDetermineCompileTimeTypes. In the second phase,
 * TransformMethodInvokeExpression finds which table holds the call's field and passes it to the
 * matching builder, which attaches the stored offsets. A call is rewritten only if its field was
 * recorded before the transform reaches it.
 */
namespace Reflector.Disassembler
{
    using App.Resources;
    using log4net;
    using Reflector;
    using Reflector.CodeModel;
    using Reflector.CodeModel.Memory;
    using Reflector.CodeModel.Visitor;
    using System;
    using System.Collections;
    using System.Collections.Generic;

    internal partial class Optimizer : Transformer
    {
        private partial class DynamicCallOptimizer : Optimizer.ContextTransformer
        {
            /// <summary>
            /// Maps each recognised operation field name to a case index for the switch in
            /// ProcessOperationCall. It is static, so every instance shares it, and it is built on
            /// first use with the 14 entries below.
            /// </summary>
            private static Dictionary<string, int> s_OperationIndexMap;

            /// <summary>
            /// Records an operator for fieldData when method2.Arguments[1] is a field on the
            /// expected type whose name is in s_OperationIndexMap; the operand positions come from
            /// Arguments[3]. Returns false and records nothing if any check fails.
            /// </summary>
            private bool ProcessOperationCall(IConditionStatement value, IFieldReferenceExpression fieldData, IMethodInvokeExpression method2)
            {
                IFieldReferenceExpression right = method2.Arguments[1] as IFieldReferenceExpression;
                if (right != null)
                {
                    ITypeReferenceExpression target = right.Target as ITypeReferenceExpression;
                    // Only a field reached through a type reference with this exact type name
                    // counts; an instance field or any other type leaves nothing recorded.
                    if ((target != null) && (target.Type.Name == (string) StringTable2.DecodeAt136198Len28()))
                    {
                        // These defaults are the result when the switch does not override them:
                        // Negate for case 0 and Add for cases 2 and 3.
                        UnaryOperator negate = UnaryOperator.Negate;
                        BinaryOperator add = BinaryOperator.Add;
                        string name;
                        if ((name = right.Field.Name) != null)
                        {
                            // The map is filled lazily, and only once a non-null field name
                            // reaches this point.
                            if (s_OperationIndexMap == null)
                            {
                                Dictionary<string, int> dictionary = new Dictionary<string, int>(14);
                                dictionary.Add((string) StringTable2.DecodeAt54262Len12(), 0);
                                dictionary.Add((string) StringTable2.DecodeAt6372Len6(), 1);
                                dictionary.Add((string) StringTable2.ReadSegment1994x6(), 2);
                                dictionary.Add((string) StringTable2.DecodeAt135774Len20(), 3);
                                dictionary.Add((string) StringTable2.DecodeAt84978Len6(), 4);
                                dictionary.Add((string) StringTable2.DecodeAt193186Len14(), 5);
                                dictionary.Add((string) StringTable2.DecodeAt167518Len12(), 6);
                                dictionary.Add((string) StringTable2.DecodeAt104822Len10(), 7);
                                dictionary.Add((string) StringTable2.DecodeAt212210Len22(), 8);
                                dictionary.Add((string) StringTable2.DecodeAt213860Len36(), 9);
                                dictionary.Add((string) StringTable2.DecodeAt135588Len16(), 10);
                                dictionary.Add((string) StringTable2.DecodeAt135588Len30(), 11);
                                dictionary.Add((string) StringTable2.DecodeAt104802Len16(), 12);
                                dictionary.Add((string) StringTable2.DecodeAt104802Len30(), 13);
                                s_OperationIndexMap = dictionary;
                            }
                            int num;
                            // An unknown name fails TryGetValue, so the method returns false
                            // without touching any table.
                            if (s_OperationIndexMap.TryGetValue(name, out num))
                            {
                                // Only cases 0 and 1 set this; every other case records a binary
                                // operator. For example, a name mapped to 6 leaves isUnary false
                                // and add set to Divide, which is stored in
                                // m_LookupBinaryOperator.
                                bool isUnary = false;
                                switch (num)
                                {
                                    case 0:
                                        isUnary = true;
                                        break;

                                    case 1:
                                        negate = UnaryOperator.BooleanNot;
                                        isUnary = true;
                                        break;

                                    case 2:
                                    case 3:
                                        break;

                                    case 4:
                                        add = BinaryOperator.BitwiseAnd;
                                        break;

                                    case 5:
                                        add = BinaryOperator.BooleanAnd;
                                        break;

                                    case 6:
                                        add = BinaryOperator.Divide;
                                        break;

                                    case 7:
                                        add = BinaryOperator.IdentityEquality;
                                        break;

                                    case 8:
                                        add = BinaryOperator.GreaterThan;
                                        break;

                                    case 9:
                                        add = BinaryOperator.GreaterThanOrEqual;
                                        break;

                                    // Both indices map to the same operator.
                                    case 10:
                                    case 11:
                                        add = BinaryOperator.Multiply;
                                        break;

                                    case 12:
                                        add = BinaryOperator.LessThan;
                                        break;

                                    case 13:
                                        add = BinaryOperator.LessThanOrEqual;
                                        break;

                                    default:
                                        return false;
                                }
                                // The unary and binary branches fill the same offset and position
                                // tables, but each writes a different operator table, and
                                // TransformMethodInvokeExpression later picks the node type by
                                // which operator table holds the key.
                                if (isUnary)
                                {
                                    this.m_LookupUnaryOperator[fieldData] = negate;
                                    this.m_IlOffsetsMap[fieldData] = Optimizer.IlOffsetCollectionVisitor.CollectOffsets(value);
                                    this.m_CompileTimeTypeMap[fieldData] = ProcessSiteArgumentFlagsToDetermineCompileTimeTypes(method2.Arguments[3] as IArrayCreateExpression);
                                    return true;
                                }
                                this.m_LookupBinaryOperator[fieldData] = add;
                                this.m_IlOffsetsMap[fieldData] = Optimizer.IlOffsetCollectionVisitor.CollectOffsets(value);
                                this.m_CompileTimeTypeMap[fieldData] = ProcessSiteArgumentFlagsToDetermineCompileTimeTypes(method2.Arguments[3] as IArrayCreateExpression);
                                return true;
                            }
                        }
                    }
                }
                return false;
            }

            /// <summary>
            /// Records a conversion only when Arguments[1] is a typeof expression; its type becomes
            /// the cast's target type in TransformMethodInvokeExpression. No operand positions are
            /// stored for conversions.
            /// </summary>
            private bool ProcessConvertCall(IConditionStatement value, IFieldReferenceExpression fieldData, IMethodInvokeExpression method2)
            {
                ITypeOfExpression expression = method2.Arguments[1] as ITypeOfExpression;
                if (expression != null)
                {
                    this.m_LookupConvert[fieldData] = expression.Type;
                    this.m_IlOffsetsMap[fieldData] = Optimizer.IlOffsetCollectionVisitor.CollectOffsets(value);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Records an index-assignment site with no checks; its argument positions come from
            /// Arguments[2] instead of Arguments[3].
            /// </summary>
            private void ProcessSetIndexCall(IConditionStatement value, IFieldReferenceExpression fieldData, IMethodInvokeExpression method2)
            {
                this.m_IlOffsetsMap[fieldData] = Optimizer.IlOffsetCollectionVisitor.CollectOffsets(value);
                this.m_CompileTimeTypeMap[fieldData] = ProcessSiteArgumentFlagsToDetermineCompileTimeTypes(method2.Arguments[2] as IArrayCreateExpression);
                // Only the key's presence matters; TransformMethodInvokeExpression tests
                // ContainsKey, not the stored value.
                this.m_LookupDataSetIndex[fieldData] = true;
            }

            /// <summary>
            /// The reading counterpart of the method above; it also takes positions from
            /// Arguments[2] and never returns false.
            /// </summary>
            private void ProcessGetIndexCall(IConditionStatement value, IFieldReferenceExpression fieldData, IMethodInvokeExpression method2)
            {
                this.m_IlOffsetsMap[fieldData] = Optimizer.IlOffsetCollectionVisitor.CollectOffsets(value);
                this.m_CompileTimeTypeMap[fieldData] = ProcessSiteArgumentFlagsToDetermineCompileTimeTypes(method2.Arguments[2] as IArrayCreateExpression);
                this.m_LookupDataGetIndex[fieldData] = true;
            }

            /// <summary>
            /// The member name must be a string literal in Arguments[1]; otherwise
            /// ProcessInvokeTarget stores nothing and this method returns false before any offsets
            /// or positions are written.
            /// </summary>
            private bool ProcessSetMemberCall(IConditionStatement value, IFieldReferenceExpression fieldData, IMethodInvokeExpression method2)
            {
                if (ProcessInvokeTarget(method2.Arguments[1], this.m_LookupDataSetMember, fieldData))
                {
                    this.m_IlOffsetsMap[fieldData] = Optimizer.IlOffsetCollectionVisitor.CollectOffsets(value);
                    this.m_CompileTimeTypeMap[fieldData] = ProcessSiteArgumentFlagsToDetermineCompileTimeTypes(method2.Arguments[3] as IArrayCreateExpression);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Same as ProcessSetMemberCall but fills m_LookupDataGetMember, so a later call with
            /// this key becomes a property read rather than an assignment.
            /// </summary>
            private bool ProcessGetMemberCall(IConditionStatement value, IFieldReferenceExpression fieldData, IMethodInvokeExpression method2)
            {
                if (ProcessInvokeTarget(method2.Arguments[1], this.m_LookupDataGetMember, fieldData))
                {
                    this.m_IlOffsetsMap[fieldData] = Optimizer.IlOffsetCollectionVisitor.CollectOffsets(value);
                    this.m_CompileTimeTypeMap[fieldData] = ProcessSiteArgumentFlagsToDetermineCompileTimeTypes(method2.Arguments[3] as IArrayCreateExpression);
                    Optimizer.IlOffsetCollectionVisitor.CollectOffsets(value);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Unlike the other member forms, the positions for a method call come from
            /// Arguments[4].
            /// </summary>
            private bool ProcessInvokeMemberCall(IConditionStatement value, IFieldReferenceExpression fieldData, IMethodInvokeExpression method2)
            {
                if (ProcessInvokeTarget(method2.Arguments[1], this.m_LookupDataInvokeMember, fieldData))
                {
                    this.m_IlOffsetsMap[fieldData] = Optimizer.IlOffsetCollectionVisitor.CollectOffsets(value);
                    this.m_CompileTimeTypeMap[fieldData] = ProcessSiteArgumentFlagsToDetermineCompileTimeTypes(method2.Arguments[4] as IArrayCreateExpression);
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Returns the initializer positions whose element is a two-argument call to the
            /// matching method, where the first argument contains the matching field. Returns null
            /// when the array is missing, is not of the expected type, or has no initializer.
            /// Returns an empty array when no element matches.
            /// </summary>
            private static int[] ProcessSiteArgumentFlagsToDetermineCompileTimeTypes(IArrayCreateExpression positionalData)
            {
                if (positionalData == null)
                {
                    return null;
                }
                ITypeReference type = positionalData.Type as ITypeReference;
                if ((type == null) || (type.Name != (string) StringTable2.DecodeAt134992Len36()))
                {
                    return null;
                }
                IBlockExpression initializer = positionalData.Initializer;
                if (initializer == null)
                {
                    return null;
                }
                // Matched positions are collected here and turned into an int[] at the end.
                ArrayList list = new ArrayList();
                // Counts every initializer element, matching or not, so the stored numbers are
                // positions within the whole initializer. With elements [a, b, c] where only a and
                // c match, the result is [0, 2].
                int num = 0;
                foreach (IExpression current in initializer.Expressions)
                {
                    IMethodInvokeExpression expression3 = current as IMethodInvokeExpression;
                    if ((expression3 != null) && (expression3.Arguments.Count == 2))
                    {
                        IMethodReferenceExpression method = expression3.Method as IMethodReferenceExpression;
                        if (method != null)
                        {
                            IMethodReference reference = method.Method;
                            if ((reference != null) && (reference.Name == (string) StringTable2.DecodeAt15654Len12()))
                            {
                                // Breadth-first queue over the first argument: each binary
                                // expression appends its Left and Right. The loop condition
                                // re-reads Count, so appended items are visited in the same loop.
                                ArrayList list2 = new ArrayList();
                                list2.Add(expression3.Arguments[0]);
                                for (int i = 0; i < list2.Count; i++)
                                {
                                    IBinaryExpression expression6 = list2[i] as IBinaryExpression;
                                    if (expression6 != null)
                                    {
                                        list2.Add(expression6.Left);
                                        list2.Add(expression6.Right);
                                    }
                                    // A binary node is also tested as a field reference, so the
                                    // test runs on every queued item, leaves included.
                                    IFieldReferenceExpression expression7 = list2[i] as IFieldReferenceExpression;
                                    if ((expression7 != null) && (expression7.Field.Name == (string) StringTable2.DecodeAt134104Len36()))
                                    {
                                        // The break stops the search at the first hit, so each
                                        // position is added at most once even if the field appears
                                        // several times in the tree.
                                        list.Add(num);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    num++;
                }
                return (int[])list.ToArray(typeof(int));
            }

            /// <summary>
            /// Stores the literal's string value under fieldData in dataStore and returns true. Any
            /// non-literal or non-string literal returns false and leaves dataStore unchanged.
            /// </summary>
            private static bool ProcessInvokeTarget(IExpression targetData, Hashtable dataStore, IFieldReferenceExpression fieldData)
            {
                ILiteralExpression expression = targetData as ILiteralExpression;
                if (expression != null)
                {
                    string str = expression.Value as string;
                    if (str != null)
                    {
                        dataStore[fieldData] = str;
                        return true;
                    }
                }
                return false;
            }

            /// <summary>
            /// Marks a local variable's declaration as dynamic when its declared type name matches
            /// the expected one. This changes the shared declaration, so it affects every reference
            /// that resolves to it, not just this expression.
            /// </summary>
            private static void CheckVariable(IExpression variable)
            {
                IVariableReferenceExpression expression = variable as IVariableReferenceExpression;
                if ((expression != null) && (expression.Variable != null))
                {
                    IVariableDeclaration declaration = expression.Variable.Resolve();
                    IDynamicVariableDeclaration declaration2 = declaration as IDynamicVariableDeclaration;
                    // Declarations already marked dynamic are skipped, so repeated calls on the
                    // same variable are harmless.
                    if (((declaration != null) && (declaration2 != null)) && !declaration2.Dynamic)
                    {
                        ITypeReference variableType = declaration.VariableType as ITypeReference;
                        if ((variableType != null) && (variableType.Name == (string) StringTable2.ReadFragment30712Len12()))
                        {
                            declaration2.Dynamic = true;
                        }
                    }
                }
            }

            /// <summary>
            /// Entry point of the second phase. Only calls to a method with the matching name, at
            /// least two arguments, and a first argument that is a field reference whose name has
            /// the expected prefix are checked against the tables. Everything else falls through to
            /// the base transformer.
            /// </summary>
            public override IExpression TransformMethodInvokeExpression(IMethodInvokeExpression value)
            {
                if (value.Method is IMethodReferenceExpression)
                {
                    IMethodReferenceExpression expression = value.Method as IMethodReferenceExpression;
                    if (((expression.Method.Name == (string) StringTable2.TextAt54840Len12()) && (value.Arguments.Count >= 2)) && (value.Arguments[0] is IFieldReferenceExpression))
                    {
                        IFieldReferenceExpression key = value.Arguments[0] as IFieldReferenceExpression;
                        if ((key != null) && key.Field.Name.StartsWith((string) StringTable2.DecodeAt138440Len18()))
                        {
                            // The tables are tested in a fixed order: invoke, get member, set
                            // member, get index, set index, convert, unary, binary. If one key
                            // were in several tables, the first match wins.
                            if (this.m_LookupDataInvokeMember.ContainsKey(key))
                            {
                                // The rebuilt call is passed through this method again, not
                                // through the base transformer.
                                return this.TransformMethodInvokeExpression(this.ProcessInvokeCall(value, key));
                            }
                            if (this.m_LookupDataGetMember.ContainsKey(key))
                            {
                                return this.TransformDynamicPropertyReferenceExpression(this.ProcessGetMemberCall(value, key));
                            }
                            if (this.m_LookupDataSetMember.ContainsKey(key))
                            {
                                return this.TransformAssignExpression(this.ProcessSetMemberCall(value, key));
                            }
                            if (this.m_LookupDataGetIndex.ContainsKey(key))
                            {
                                return this.TransformDynamicPropertyIndexerExpression(this.ProcessGetIndexCall(value, key));
                            }
                            if (this.m_LookupDataSetIndex.ContainsKey(key))
                            {
                                return this.TransformAssignExpression(this.ProcessSetIndexCall(value, key));
                            }
                            // For a conversion, the cast target comes from the table and the
                            // operand is Arguments[1]. The offsets are copied only if the new
                            // CastExpression implements IElidedOffsetInfo.
                            if (this.m_LookupConvert.ContainsKey(key))
                            {
                                CastExpression expression3 = new CastExpression {
                                    TargetType = (IType) this.m_LookupConvert[key],
                                    Expression = value.Arguments[1]
                                };
                                if (this.m_IlOffsetsMap.Contains(key))
                                {
                                    IElidedOffsetInfo info = expression3 as IElidedOffsetInfo;
                                    if (info != null)
                                    {
                                        foreach (int num in (ArrayList) this.m_IlOffsetsMap[key])
                                        {
                                            info.AddElidedOffset(num);
                                        }
                                    }
                                }
                                return this.TransformCastExpression(expression3);
                            }
                            if (this.m_LookupUnaryOperator.ContainsKey(key))
                            {
                                return this.TransformDynamicUnaryExpression(this.ProcessUnaryOperatorCall(value, key));
                            }
                            if (this.m_LookupBinaryOperator.ContainsKey(key))
                            {
                                return this.TransformDynamicBinaryExpression(this.ProcessBinaryOperatorCall(value, key));
                            }
                        }
                    }
                }
                // Covers calls that did not match the name, argument and prefix checks, and
                // matching calls whose field was never recorded in any table.
                return base.TransformMethodInvokeExpression(value);
            }

            /// <summary>
            /// The operands are Arguments[1] and Arguments[2]. CompileTimeTypePositions is null
            /// when the recording step found no usable position array, or when nothing was recorded
            /// for this key.
            /// </summary>
            private DynamicBinaryExpression ProcessBinaryOperatorCall(IMethodInvokeExpression value, IFieldReferenceExpression fieldData)
            {
                DynamicBinaryExpression expression = new DynamicBinaryExpression {
                    Left = value.Arguments[1],
                    Right = value.Arguments[2],
                    Operator = (BinaryOperator) this.m_LookupBinaryOperator[fieldData],
                    CompileTimeTypePositions = (int[]) this.m_CompileTimeTypeMap[fieldData]
                };
                // Each operand that is a variable may have its declaration switched to dynamic
                // here.
                CheckVariable(expression.Left);
                CheckVariable(expression.Right);
                // The offsets gathered from the condition statement are attached to the new node,
                // so those IL positions stay linked to the rewritten expression.
                if (this.m_IlOffsetsMap.Contains(fieldData))
                {
                    IElidedOffsetInfo info = expression;
                    if (info != null)
                    {
                        foreach (int num in (ArrayList) this.m_IlOffsetsMap[fieldData])
                        {
                            info.AddElidedOffset(num);
                        }
                    }
                }
                return expression;
            }

            /// <summary>
            /// Takes its single operand from Arguments[1]. Unlike the binary builder, it does not
            /// call CheckVariable on the operand.
            /// </summary>
            private DynamicUnaryExpression ProcessUnaryOperatorCall(IMethodInvokeExpression value, IFieldReferenceExpression fieldData)
            {
                DynamicUnaryExpression expression = new DynamicUnaryExpression {
                    Expression = value.Arguments[1],
                    Operator = (UnaryOperator) this.m_LookupUnaryOperator[fieldData],
                    CompileTimeTypePositions = (int[]) this.m_CompileTimeTypeMap[fieldData]
                };
                if (this.m_IlOffsetsMap.Contains(fieldData))
                {
                    IElidedOffsetInfo info = expression;
                    if (info != null)
                    {
                        foreach (int num in (ArrayList) this.m_IlOffsetsMap[fieldData])
                        {
                            info.AddElidedOffset(num);
                        }
                    }
                }
                return expression;
            }

            /// <summary>
            /// The argument layout here is: field, target, then the indices, then the assigned
            /// value last. With 5 arguments, arguments 2 and 3 become indices and argument 4
            /// becomes the right-hand side.
            /// </summary>
            private AssignExpression ProcessSetIndexCall(IMethodInvokeExpression value, IFieldReferenceExpression fieldData)
            {
                DynamicPropertyIndexerExpression expression = new DynamicPropertyIndexerExpression();
                DynamicPropertyReferenceExpression expression2 = new DynamicPropertyReferenceExpression {
                    PropertyName = (string) StringTable2.DecodeAt874Len8(),
                    CompileTimeTypePositions = (int[]) this.m_CompileTimeTypeMap[fieldData]
                };
                // A typeof target becomes a type reference, giving a static access; any other
                // target is used as is and may have its variable declaration marked dynamic.
                ITypeOfExpression expression3 = value.Arguments[1] as ITypeOfExpression;
                if (expression3 != null)
                {
                    TypeReferenceExpression expression4 = new TypeReferenceExpression {
                        Type = expression3.Type as ITypeReference
                    };
                    expression2.Target = expression4;
                }
                else
                {
                    expression2.Target = value.Arguments[1];
                    CheckVariable(expression2.Target);
                }
                expression.Target = expression2;
                // The upper bound is Count - 1 so the last argument is not added as an index.
                for (int i = 2; i < (value.Arguments.Count - 1); i++)
                {
                    expression.Indices.Add(value.Arguments[i]);
                }
                AssignExpression expression5 = new AssignExpression {
                    Target = expression,
                    Expression = value.Arguments[value.Arguments.Count - 1]
                };
                // The offsets go on the indexer node, not on the assignment that is returned.
                if (this.m_IlOffsetsMap.Contains(fieldData))
                {
                    IElidedOffsetInfo info = expression;
                    if (info != null)
                    {
                        foreach (int num2 in (ArrayList) this.m_IlOffsetsMap[fieldData])
                        {
                            info.AddElidedOffset(num2);
                        }
                    }
                }
                return expression5;
            }

            /// <summary>
            /// Same as the index-assignment builder, except that every argument from position 2
            /// onward becomes an index, since there is no value to assign.
            /// </summary>
            private DynamicPropertyIndexerExpression ProcessGetIndexCall(IMethodInvokeExpression value, IFieldReferenceExpression fieldData)
            {
                DynamicPropertyIndexerExpression expression = new DynamicPropertyIndexerExpression();
                DynamicPropertyReferenceExpression expression2 = new DynamicPropertyReferenceExpression {
                    PropertyName = (string) StringTable2.DecodeAt874Len8(),
                    CompileTimeTypePositions = (int[]) this.m_CompileTimeTypeMap[fieldData]
                };
                ITypeOfExpression expression3 = value.Arguments[1] as ITypeOfExpression;
                if (expression3 != null)
                {
                    TypeReferenceExpression expression4 = new TypeReferenceExpression {
                        Type = expression3.Type as ITypeReference
                    };
                    expression2.Target = expression4;
                }
                else
                {
                    expression2.Target = value.Arguments[1];
                    CheckVariable(expression2.Target);
                }
                expression.Target = expression2;
                for (int i = 2; i < value.Arguments.Count; i++)
                {
                    expression.Indices.Add(value.Arguments[i]);
                }
                if (this.m_IlOffsetsMap.Contains(fieldData))
                {
                    IElidedOffsetInfo info = expression;
                    if (info != null)
                    {
                        foreach (int num2 in (ArrayList) this.m_IlOffsetsMap[fieldData])
                        {
                            info.AddElidedOffset(num2);
                        }
                    }
                }
                return expression;
            }

            /// <summary>
            /// The member name comes from the first-phase table, and Arguments[2] becomes the
            /// assigned value. The offsets are attached to the property reference, not to the
            /// returned assignment.
            /// </summary>
            private AssignExpression ProcessSetMemberCall(IMethodInvokeExpression value, IFieldReferenceExpression fieldData)
            {
                string name = (string) this.m_LookupDataSetMember[fieldData];
                DynamicPropertyReferenceExpression expression = new DynamicPropertyReferenceExpression {
                    PropertyName = name,
                    CompileTimeTypePositions = (int[]) this.m_CompileTimeTypeMap[fieldData]
                };
                ITypeOfExpression expression2 = value.Arguments[1] as ITypeOfExpression;
                if (expression2 != null)
                {
                    TypeReferenceExpression expression3 = new TypeReferenceExpression {
                        Type = expression2.Type as ITypeReference
                    };
                    expression.Target = expression3;
                }
                else
                {
                    expression.Target = value.Arguments[1];
                    CheckVariable(expression.Target);
                }
                AssignExpression expression4 = new AssignExpression {
                    Target = expression,
                    Expression = value.Arguments[2]
                };
                if (this.m_IlOffsetsMap.Contains(fieldData))
                {
                    IElidedOffsetInfo info = expression;
                    if (info != null)
                    {
                        foreach (int num2 in (ArrayList) this.m_IlOffsetsMap[fieldData])
                        {
                            info.AddElidedOffset(num2);
                        }
                    }
                }
                return expression4;
            }

            /// <summary>
            /// Builds a property read with the recorded name; the target rules match the other
            /// member builders.
            /// </summary>
            private DynamicPropertyReferenceExpression ProcessGetMemberCall(IMethodInvokeExpression value, IFieldReferenceExpression fieldData)
            {
                string name = (string) this.m_LookupDataGetMember[fieldData];
                DynamicPropertyReferenceExpression expression = new DynamicPropertyReferenceExpression {
                    PropertyName = name,
                    CompileTimeTypePositions = (int[]) this.m_CompileTimeTypeMap[fieldData]
                };
                ITypeOfExpression expression2 = value.Arguments[1] as ITypeOfExpression;
                if (expression2 != null)
                {
                    TypeReferenceExpression expression3 = new TypeReferenceExpression {
                        Type = expression2.Type as ITypeReference
                    };
                    expression.Target = expression3;
                }
                else
                {
                    expression.Target = value.Arguments[1];
                    CheckVariable(expression.Target);
                }
                if (this.m_IlOffsetsMap.Contains(fieldData))
                {
                    IElidedOffsetInfo info = expression;
                    if (info != null)
                    {
                        foreach (int num in (ArrayList) this.m_IlOffsetsMap[fieldData])
                        {
                            info.AddElidedOffset(num);
                        }
                    }
                }
                return expression;
            }

            /// <summary>
            /// Arguments from position 2 onward become the new call's arguments. The recorded name
            /// and the operand positions sit on the method reference, not on the invoke expression.
            /// </summary>
            private MethodInvokeExpression ProcessInvokeCall(IMethodInvokeExpression value, IFieldReferenceExpression fieldData)
            {
                string name = (string) this.m_LookupDataInvokeMember[fieldData];
                DynamicMethodReferenceExpression expression = new DynamicMethodReferenceExpression {
                    MethodName = name,
                    CompileTimeTypePositions = (int[]) this.m_CompileTimeTypeMap[fieldData]
                };
                ITypeOfExpression expression2 = value.Arguments[1] as ITypeOfExpression;
                if (expression2 != null)
                {
                    TypeReferenceExpression expression3 = new TypeReferenceExpression {
                        Type = expression2.Type as ITypeReference
                    };
                    expression.Target = expression3;
                }
                else
                {
                    expression.Target = value.Arguments[1];
                    CheckVariable(expression.Target);
                }
                MethodInvokeExpression expression4 = new MethodInvokeExpression {
                    Method = expression
                };
                for (int i = 2; i < value.Arguments.Count; i++)
                {
                    expression4.Arguments.Add(value.Arguments[i]);
                }
                if (this.m_IlOffsetsMap.Contains(fieldData))
                {
                    // The offsets go on the method reference node, which is the Method of the
                    // returned invoke.
                    IElidedOffsetInfo info = expression;
                    if (info != null)
                    {
                        foreach (int num2 in (ArrayList) this.m_IlOffsetsMap[fieldData])
                        {
                            info.AddElidedOffset(num2);
                        }
                    }
                }
                return expression4;
            }

            /// <summary>
            /// Name for each recorded method-call site, keyed by field reference.
            /// </summary>
            private readonly Hashtable m_LookupDataInvokeMember = new Hashtable();
            /// <summary>
            /// Name for each recorded property-read site.
            /// </summary>
            private readonly Hashtable m_LookupDataGetMember = new Hashtable();
            /// <summary>
            /// Name for each recorded property-assignment site.
            /// </summary>
            private readonly Hashtable m_LookupDataSetMember = new Hashtable();
            /// <summary>
            /// Presence-only marker for index reads.
            /// </summary>
            private readonly Hashtable m_LookupDataGetIndex = new Hashtable();
            /// <summary>
            /// Presence-only marker for index assignments.
            /// </summary>
            private readonly Hashtable m_LookupDataSetIndex = new Hashtable();
            /// <summary>
            /// Target type for each conversion site.
            /// </summary>
            private readonly Hashtable m_LookupConvert = new Hashtable();
            /// <summary>
            /// UnaryOperator chosen by ProcessOperationCall.
            /// </summary>
            private readonly Hashtable m_LookupUnaryOperator = new Hashtable();
            /// <summary>
            /// BinaryOperator chosen by ProcessOperationCall.
            /// </summary>
            private readonly Hashtable m_LookupBinaryOperator = new Hashtable();
            /// <summary>
            /// ArrayList of int offsets from IlOffsetCollectionVisitor; every builder checks
            /// Contains before copying them.
            /// </summary>
            private readonly Hashtable m_IlOffsetsMap = new Hashtable();
            /// <summary>
            /// int[] of initializer positions, or null; every builder except the cast copies it
            /// into CompileTimeTypePositions unchecked.
            /// </summary>
            private readonly Hashtable m_CompileTimeTypeMap = new Hashtable();
        }

        /// <summary>
        /// Collects the IlOffset of each expression inside a condition statement.
        /// </summary>
        private class IlOffsetCollectionVisitor : Visitor
        {
            /// <summary>
            /// Uses a new visitor for each call, so offsets from different statements never mix;
            /// the returned list is that visitor's own storage.
            /// </summary>
            public static ArrayList CollectOffsets(IConditionStatement statement)
            {
                Optimizer.IlOffsetCollectionVisitor visitor = new Optimizer.IlOffsetCollectionVisitor();
                visitor.VisitConditionStatement(statement);
                return visitor.m_Offsets;
            }

            public override void VisitExpression(IExpression value)
            {
                IHasIlOffset offset = value;
                // Negative offsets are skipped, so only non-negative values reach the list.
                if ((offset != null) && (offset.IlOffset >= 0))
                {
                    this.m_Offsets.Add(offset.IlOffset);
                }
                // Calling the base afterwards continues into child expressions, so nested
                // expressions add their offsets after their parent's.
                base.VisitExpression(value);
            }

            private readonly ArrayList m_Offsets = new ArrayList();
        }
    }
}
