// The code model's walkers: Visitor visits every node of an assembly, a type, a method
// or a statement tree, Transformer rebuilds it, node by node; the decompiler's optimizer
// passes, the language writers and Cloner override the hooks they need.
using System;
using System.Collections;

using Reflector.CodeModel;

namespace Reflector.CodeModel.Visitor
{
	/// <summary>
	/// Rebuilds a code model tree: each hook transforms the children of its node and returns the node
	/// (or what replaces it).
	/// </summary>
	public class Transformer
	{
		public virtual IExpression TransformExpression(IExpression value)
		{
			if (value == null) return null;
			if (value is IAddressDereferenceExpression) return this.TransformAddressDereferenceExpression((IAddressDereferenceExpression)value);
			if (value is IAddressOfExpression) return this.TransformAddressOfExpression((IAddressOfExpression)value);
			if (value is IAddressOutExpression) return this.TransformAddressOutExpression((IAddressOutExpression)value);
			if (value is IAddressReferenceExpression) return this.TransformAddressReferenceExpression((IAddressReferenceExpression)value);
			if (value is IAnonymousMethodExpression) return this.TransformAnonymousMethodExpression((IAnonymousMethodExpression)value);
			if (value is IArgumentListExpression) return this.TransformArgumentListExpression((IArgumentListExpression)value);
			if (value is IArgumentReferenceExpression) return this.TransformArgumentReferenceExpression((IArgumentReferenceExpression)value);
			if (value is IArrayCreateExpression) return this.TransformArrayCreateExpression((IArrayCreateExpression)value);
			if (value is IArrayIndexerExpression) return this.TransformArrayIndexerExpression((IArrayIndexerExpression)value);
			if (value is IAssignExpression) return this.TransformAssignExpression((IAssignExpression)value);
			if (value is IBaseReferenceExpression) return this.TransformBaseReferenceExpression((IBaseReferenceExpression)value);
			if (value is IBinaryExpression) return this.TransformBinaryExpression((IBinaryExpression)value);
			if (value is IBlockExpression) return this.TransformBlockExpression((IBlockExpression)value);
			if (value is ICanCastExpression) return this.TransformCanCastExpression((ICanCastExpression)value);
			if (value is ICastExpression) return this.TransformCastExpression((ICastExpression)value);
			if (value is IConditionExpression) return this.TransformConditionExpression((IConditionExpression)value);
			if (value is IDelegateCreateExpression) return this.TransformDelegateCreateExpression((IDelegateCreateExpression)value);
			if (value is IDelegateInvokeExpression) return this.TransformDelegateInvokeExpression((IDelegateInvokeExpression)value);
			if (value is IDynamicBinaryExpression) return this.TransformDynamicBinaryExpression((IDynamicBinaryExpression)value);
			if (value is IDynamicMethodReferenceExpression) return this.TransformDynamicMethodReferenceExpression((IDynamicMethodReferenceExpression)value);
			if (value is IDynamicPropertyIndexerExpression) return this.TransformDynamicPropertyIndexerExpression((IDynamicPropertyIndexerExpression)value);
			if (value is IDynamicPropertyReferenceExpression) return this.TransformDynamicPropertyReferenceExpression((IDynamicPropertyReferenceExpression)value);
			if (value is IDynamicUnaryExpression) return this.TransformDynamicUnaryExpression((IDynamicUnaryExpression)value);
			if (value is IEventReferenceExpression) return this.TransformEventReferenceExpression((IEventReferenceExpression)value);
			if (value is IFieldOfExpression) return this.TransformFieldOfExpression((IFieldOfExpression)value);
			if (value is IFieldReferenceExpression) return this.TransformFieldReferenceExpression((IFieldReferenceExpression)value);
			if (value is IGenericDefaultExpression) return this.TransformGenericDefaultExpression((IGenericDefaultExpression)value);
			if (value is ILambdaExpression) return this.TransformLambdaExpression((ILambdaExpression)value);
			if (value is ILiteralExpression) return this.TransformLiteralExpression((ILiteralExpression)value);
			if (value is IMemberInitializerExpression) return this.TransformMemberInitializerExpression((IMemberInitializerExpression)value);
			if (value is IMethodInvokeExpression) return this.TransformMethodInvokeExpression((IMethodInvokeExpression)value);
			if (value is IMethodOfExpression) return this.TransformMethodOfExpression((IMethodOfExpression)value);
			if (value is IMethodReferenceExpression) return this.TransformMethodReferenceExpression((IMethodReferenceExpression)value);
			if (value is INullCoalescingExpression) return this.TransformNullCoalescingExpression((INullCoalescingExpression)value);
			if (value is IObjectCreateExpression) return this.TransformObjectCreateExpression((IObjectCreateExpression)value);
			if (value is IPropertyIndexerExpression) return this.TransformPropertyIndexerExpression((IPropertyIndexerExpression)value);
			if (value is IPropertyReferenceExpression) return this.TransformPropertyReferenceExpression((IPropertyReferenceExpression)value);
			if (value is IQueryExpression) return this.TransformQueryExpression((IQueryExpression)value);
			if (value is ISizeOfExpression) return this.TransformSizeOfExpression((ISizeOfExpression)value);
			if (value is ISnippetExpression) return this.TransformSnippetExpression((ISnippetExpression)value);
			if (value is IStackAllocateExpression) return this.TransformStackAllocateExpression((IStackAllocateExpression)value);
			if (value is IThisReferenceExpression) return this.TransformThisReferenceExpression((IThisReferenceExpression)value);
			if (value is ITryCastExpression) return this.TransformTryCastExpression((ITryCastExpression)value);
			if (value is ITypeOfExpression) return this.TransformTypeOfExpression((ITypeOfExpression)value);
			if (value is ITypeOfTypedReferenceExpression) return this.TransformTypeOfTypedReferenceExpression((ITypeOfTypedReferenceExpression)value);
			if (value is ITypeReferenceExpression) return this.TransformTypeReferenceExpression((ITypeReferenceExpression)value);
			if (value is ITypedReferenceCreateExpression) return this.TransformTypedReferenceCreateExpression((ITypedReferenceCreateExpression)value);
			if (value is IUnaryExpression) return this.TransformUnaryExpression((IUnaryExpression)value);
			if (value is IValueOfTypedReferenceExpression) return this.TransformValueOfTypedReferenceExpression((IValueOfTypedReferenceExpression)value);
			if (value is IVariableDeclarationExpression) return this.TransformVariableDeclarationExpression((IVariableDeclarationExpression)value);
			if (value is IVariableReferenceExpression) return this.TransformVariableReferenceExpression((IVariableReferenceExpression)value);
			throw new NotSupportedException(string.Format("Invalid expression type '{0}'.", value.GetType().Name));
		}

		public virtual IStatement TransformStatement(IStatement value)
		{
			if (value == null) return null;
			if (value is IAttachEventStatement) return this.TransformAttachEventStatement((IAttachEventStatement)value);
			if (value is IBlockStatement) return this.TransformBlockStatement((IBlockStatement)value);
			if (value is IBreakStatement) return this.TransformBreakStatement((IBreakStatement)value);
			if (value is ICommentStatement) return this.TransformCommentStatement((ICommentStatement)value);
			if (value is IConditionStatement) return this.TransformConditionStatement((IConditionStatement)value);
			if (value is IContinueStatement) return this.TransformContinueStatement((IContinueStatement)value);
			if (value is IDebugBreakStatement) return this.TransformDebugBreakStatement((IDebugBreakStatement)value);
			if (value is IDoStatement) return this.TransformDoStatement((IDoStatement)value);
			if (value is IExpressionStatement) return this.TransformExpressionStatement((IExpressionStatement)value);
			if (value is IFixedStatement) return this.TransformFixedStatement((IFixedStatement)value);
			if (value is IForEachStatement) return this.TransformForEachStatement((IForEachStatement)value);
			if (value is IForStatement) return this.TransformForStatement((IForStatement)value);
			if (value is IGotoStatement) return this.TransformGotoStatement((IGotoStatement)value);
			if (value is ILabeledStatement) return this.TransformLabeledStatement((ILabeledStatement)value);
			if (value is ILockStatement) return this.TransformLockStatement((ILockStatement)value);
			if (value is IMemoryCopyStatement) return this.TransformMemoryCopyStatement((IMemoryCopyStatement)value);
			if (value is IMemoryInitializeStatement) return this.TransformMemoryInitializeStatement((IMemoryInitializeStatement)value);
			if (value is IMethodReturnStatement) return this.TransformMethodReturnStatement((IMethodReturnStatement)value);
			if (value is IMethodYieldBreakStatement) return this.TransformMethodYieldBreakStatement((IMethodYieldBreakStatement)value);
			if (value is IMethodYieldReturnStatement) return this.TransformMethodYieldReturnStatement((IMethodYieldReturnStatement)value);
			if (value is IRemoveEventStatement) return this.TransformRemoveEventStatement((IRemoveEventStatement)value);
			if (value is ISwitchStatement) return this.TransformSwitchStatement((ISwitchStatement)value);
			if (value is IThrowExceptionStatement) return this.TransformThrowExceptionStatement((IThrowExceptionStatement)value);
			if (value is ITryCatchFinallyStatement) return this.TransformTryCatchFinallyStatement((ITryCatchFinallyStatement)value);
			if (value is IUsingStatement) return this.TransformUsingStatement((IUsingStatement)value);
			if (value is IWhileStatement) return this.TransformWhileStatement((IWhileStatement)value);
			throw new NotSupportedException(string.Format("Invalid statement type '{0}'.", value.GetType().Name));
		}

		public virtual IType TransformType(IType value)
		{
			if (value == null) return null;
			if (value is ITypeReference) return this.TransformTypeReference((ITypeReference)value);
			if (value is IArrayType) return this.TransformArrayType((IArrayType)value);
			if (value is IPointerType) return this.TransformPointerType((IPointerType)value);
			if (value is IReferenceType) return this.TransformReferenceType((IReferenceType)value);
			if (value is IOptionalModifier) return this.TransformOptionalModifier((IOptionalModifier)value);
			if (value is IRequiredModifier) return this.TransformRequiredModifier((IRequiredModifier)value);
			return value;
		}

		public virtual IResource TransformResource(IResource value)
		{
			if (value == null) return null;
			if (value is IEmbeddedResource) return this.TransformEmbeddedResource((IEmbeddedResource)value);
			if (value is IFileResource) return this.TransformFileResource((IFileResource)value);
			return value;
		}

		public virtual IQueryClause TransformQueryClause(IQueryClause value)
		{
			if (value == null) return null;
			if (value is IFromClause) return this.TransformFromClause((IFromClause)value);
			if (value is ILetClause) return this.TransformLetClause((ILetClause)value);
			if (value is IWhereClause) return this.TransformWhereClause((IWhereClause)value);
			if (value is IJoinClause) return this.TransformJoinClause((IJoinClause)value);
			if (value is IOrderClause) return this.TransformOrderClause((IOrderClause)value);
			return value;
		}

		public virtual IQueryOperation TransformQueryOperation(IQueryOperation value)
		{
			if (value == null) return null;
			if (value is ISelectOperation) return this.TransformSelectOperation((ISelectOperation)value);
			if (value is IGroupOperation) return this.TransformGroupOperation((IGroupOperation)value);
			return value;
		}

		public virtual ISwitchCase TransformSwitchCase(ISwitchCase value)
		{
			if (value == null) return null;
			if (value is IConditionCase) return this.TransformConditionCase((IConditionCase)value);
			if (value is IDefaultCase) return this.TransformDefaultCase((IDefaultCase)value);
			return value;
		}

		public virtual object TransformMethodBodyObject(object value)
		{
			if (value is IMethodBody) return this.TransformMethodBody((IMethodBody)value);
			if (value is IBlockStatement) return this.TransformStatement((IBlockStatement)value);
			return value;
		}

		public virtual IExpression TransformAddressDereferenceExpression(IAddressDereferenceExpression value)
		{
			if (value == null) return null;
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformAddressOfExpression(IAddressOfExpression value)
		{
			if (value == null) return null;
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformAddressOutExpression(IAddressOutExpression value)
		{
			if (value == null) return null;
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformAddressReferenceExpression(IAddressReferenceExpression value)
		{
			if (value == null) return null;
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformAnonymousMethodExpression(IAnonymousMethodExpression value)
		{
			if (value == null) return null;
			value.DelegateType = this.TransformType(value.DelegateType);
			IParameterDeclarationCollection parameters = this.TransformParameterDeclarationCollection(value.Parameters);
			if (parameters != value.Parameters)
			{
				value.Parameters.Clear();
				value.Parameters.AddRange(parameters);
			}
			value.ReturnType = this.TransformMethodReturnType(value.ReturnType);
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			value.CapturedMethodDeclaration = this.TransformMethodDeclaration(value.CapturedMethodDeclaration);
			return value;
		}

		public virtual IExpression TransformArgumentListExpression(IArgumentListExpression value)
		{
			return value;
		}

		public virtual IExpression TransformArgumentReferenceExpression(IArgumentReferenceExpression value)
		{
			return value;
		}

		public virtual IExpression TransformArrayCreateExpression(IArrayCreateExpression value)
		{
			if (value == null) return null;
			value.Type = this.TransformType(value.Type);
			IExpressionCollection dimensions = this.TransformExpressionCollection(value.Dimensions);
			if (dimensions != value.Dimensions)
			{
				value.Dimensions.Clear();
				value.Dimensions.AddRange(dimensions);
			}
			value.Initializer = (IBlockExpression)this.TransformExpression(value.Initializer);
			return value;
		}

		public virtual IExpression TransformArrayIndexerExpression(IArrayIndexerExpression value)
		{
			if (value == null) return null;
			value.Target = this.TransformExpression(value.Target);
			IExpressionCollection indices = this.TransformExpressionCollection(value.Indices);
			if (indices != value.Indices)
			{
				value.Indices.Clear();
				value.Indices.AddRange(indices);
			}
			return value;
		}

		public virtual IExpression TransformAssignExpression(IAssignExpression value)
		{
			if (value == null) return null;
			value.Target = this.TransformExpression(value.Target);
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformBaseReferenceExpression(IBaseReferenceExpression value)
		{
			return value;
		}

		public virtual IExpression TransformBinaryExpression(IBinaryExpression value)
		{
			if (value == null) return null;
			value.Right = this.TransformExpression(value.Right);
			value.Left = this.TransformExpression(value.Left);
			return value;
		}

		public virtual IExpression TransformBlockExpression(IBlockExpression value)
		{
			if (value == null) return null;
			IExpressionCollection expressions = this.TransformExpressionCollection(value.Expressions);
			if (expressions != value.Expressions)
			{
				value.Expressions.Clear();
				value.Expressions.AddRange(expressions);
			}
			return value;
		}

		public virtual IExpression TransformCanCastExpression(ICanCastExpression value)
		{
			if (value == null) return null;
			value.TargetType = this.TransformType(value.TargetType);
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformCastExpression(ICastExpression value)
		{
			if (value == null) return null;
			value.TargetType = this.TransformType(value.TargetType);
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformConditionExpression(IConditionExpression value)
		{
			if (value == null) return null;
			value.Condition = this.TransformExpression(value.Condition);
			value.Then = this.TransformExpression(value.Then);
			value.Else = this.TransformExpression(value.Else);
			return value;
		}

		public virtual IExpression TransformDelegateCreateExpression(IDelegateCreateExpression value)
		{
			if (value == null) return null;
			value.DelegateType = this.TransformTypeReference(value.DelegateType);
			value.Target = this.TransformExpression(value.Target);
			value.Method = this.TransformMethodReference(value.Method);
			return value;
		}

		public virtual IExpression TransformDelegateInvokeExpression(IDelegateInvokeExpression value)
		{
			if (value == null) return null;
			value.Target = this.TransformExpression(value.Target);
			IExpressionCollection arguments = this.TransformExpressionCollection(value.Arguments);
			if (arguments != value.Arguments)
			{
				value.Arguments.Clear();
				value.Arguments.AddRange(arguments);
			}
			return value;
		}

		public virtual IExpression TransformDynamicBinaryExpression(IDynamicBinaryExpression value)
		{
			if (value == null) return null;
			value.Right = this.TransformExpression(value.Right);
			value.Left = this.TransformExpression(value.Left);
			return value;
		}

		public virtual IExpression TransformDynamicMethodReferenceExpression(IDynamicMethodReferenceExpression value)
		{
			if (value == null) return null;
			value.Target = this.TransformExpression(value.Target);
			return value;
		}

		public virtual IExpression TransformDynamicPropertyIndexerExpression(IDynamicPropertyIndexerExpression value)
		{
			if (value == null) return null;
			value.Target = (IDynamicPropertyReferenceExpression)this.TransformExpression(value.Target);
			IExpressionCollection indices = this.TransformExpressionCollection(value.Indices);
			if (indices != value.Indices)
			{
				value.Indices.Clear();
				value.Indices.AddRange(indices);
			}
			return value;
		}

		public virtual IExpression TransformDynamicPropertyReferenceExpression(IDynamicPropertyReferenceExpression value)
		{
			if (value == null) return null;
			value.Target = this.TransformExpression(value.Target);
			return value;
		}

		public virtual IExpression TransformDynamicUnaryExpression(IDynamicUnaryExpression value)
		{
			if (value == null) return null;
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformEventReferenceExpression(IEventReferenceExpression value)
		{
			if (value == null) return null;
			value.Target = this.TransformExpression(value.Target);
			value.Event = this.TransformEventReference(value.Event);
			return value;
		}

		public virtual IExpression TransformFieldOfExpression(IFieldOfExpression value)
		{
			if (value == null) return null;
			value.Field = this.TransformFieldReference(value.Field);
			value.Type = this.TransformTypeReference(value.Type);
			return value;
		}

		public virtual IExpression TransformFieldReferenceExpression(IFieldReferenceExpression value)
		{
			if (value == null) return null;
			value.Target = this.TransformExpression(value.Target);
			value.Field = this.TransformFieldReference(value.Field);
			return value;
		}

		public virtual IExpression TransformGenericDefaultExpression(IGenericDefaultExpression value)
		{
			if (value == null) return null;
			value.GenericArgument = this.TransformGenericArgument(value.GenericArgument);
			return value;
		}

		public virtual IExpression TransformLambdaExpression(ILambdaExpression value)
		{
			if (value == null) return null;
			IVariableDeclarationCollection parameters = this.TransformVariableDeclarationCollection(value.Parameters);
			if (parameters != value.Parameters)
			{
				value.Parameters.Clear();
				value.Parameters.AddRange(parameters);
			}
			value.Body = this.TransformExpression(value.Body);
			value.CapturedMethodDeclaration = this.TransformMethodDeclaration(value.CapturedMethodDeclaration);
			return value;
		}

		public virtual IExpression TransformLiteralExpression(ILiteralExpression value)
		{
			return value;
		}

		public virtual IExpression TransformMemberInitializerExpression(IMemberInitializerExpression value)
		{
			if (value == null) return null;
			value.Value = this.TransformExpression(value.Value);
			return value;
		}

		public virtual IExpression TransformMethodInvokeExpression(IMethodInvokeExpression value)
		{
			if (value == null) return null;
			value.Method = this.TransformExpression(value.Method);
			IExpressionCollection arguments = this.TransformExpressionCollection(value.Arguments);
			if (arguments != value.Arguments)
			{
				value.Arguments.Clear();
				value.Arguments.AddRange(arguments);
			}
			return value;
		}

		public virtual IExpression TransformMethodOfExpression(IMethodOfExpression value)
		{
			if (value == null) return null;
			value.Method = this.TransformMethodReference(value.Method);
			value.Type = this.TransformTypeReference(value.Type);
			return value;
		}

		public virtual IExpression TransformMethodReferenceExpression(IMethodReferenceExpression value)
		{
			if (value == null) return null;
			value.Target = this.TransformExpression(value.Target);
			value.Method = this.TransformMethodReference(value.Method);
			return value;
		}

		public virtual IExpression TransformNullCoalescingExpression(INullCoalescingExpression value)
		{
			if (value == null) return null;
			value.Condition = this.TransformExpression(value.Condition);
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformObjectCreateExpression(IObjectCreateExpression value)
		{
			if (value == null) return null;
			value.Type = this.TransformType(value.Type);
			value.Constructor = this.TransformMethodReference(value.Constructor);
			IExpressionCollection arguments = this.TransformExpressionCollection(value.Arguments);
			if (arguments != value.Arguments)
			{
				value.Arguments.Clear();
				value.Arguments.AddRange(arguments);
			}
			value.Initializer = (IBlockExpression)this.TransformExpression(value.Initializer);
			return value;
		}

		public virtual IExpression TransformPropertyIndexerExpression(IPropertyIndexerExpression value)
		{
			if (value == null) return null;
			value.Target = (IPropertyReferenceExpression)this.TransformExpression(value.Target);
			IExpressionCollection indices = this.TransformExpressionCollection(value.Indices);
			if (indices != value.Indices)
			{
				value.Indices.Clear();
				value.Indices.AddRange(indices);
			}
			return value;
		}

		public virtual IExpression TransformPropertyReferenceExpression(IPropertyReferenceExpression value)
		{
			if (value == null) return null;
			value.Target = this.TransformExpression(value.Target);
			value.Property = this.TransformPropertyReference(value.Property);
			return value;
		}

		public virtual IExpression TransformQueryExpression(IQueryExpression value)
		{
			if (value == null) return null;
			value.From = this.TransformFromClause(value.From);
			value.Body = this.TransformQueryBody(value.Body);
			return value;
		}

		public virtual IExpression TransformSizeOfExpression(ISizeOfExpression value)
		{
			if (value == null) return null;
			value.Type = this.TransformType(value.Type);
			return value;
		}

		public virtual IExpression TransformSnippetExpression(ISnippetExpression value)
		{
			return value;
		}

		public virtual IExpression TransformStackAllocateExpression(IStackAllocateExpression value)
		{
			if (value == null) return null;
			value.Type = this.TransformType(value.Type);
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformThisReferenceExpression(IThisReferenceExpression value)
		{
			return value;
		}

		public virtual IExpression TransformTryCastExpression(ITryCastExpression value)
		{
			if (value == null) return null;
			value.TargetType = this.TransformType(value.TargetType);
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformTypeOfExpression(ITypeOfExpression value)
		{
			if (value == null) return null;
			value.Type = this.TransformType(value.Type);
			return value;
		}

		public virtual IExpression TransformTypeOfTypedReferenceExpression(ITypeOfTypedReferenceExpression value)
		{
			if (value == null) return null;
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformTypeReferenceExpression(ITypeReferenceExpression value)
		{
			if (value == null) return null;
			value.Type = this.TransformTypeReference(value.Type);
			return value;
		}

		public virtual IExpression TransformTypedReferenceCreateExpression(ITypedReferenceCreateExpression value)
		{
			if (value == null) return null;
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformUnaryExpression(IUnaryExpression value)
		{
			if (value == null) return null;
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformValueOfTypedReferenceExpression(IValueOfTypedReferenceExpression value)
		{
			if (value == null) return null;
			value.Expression = this.TransformExpression(value.Expression);
			value.TargetType = this.TransformType(value.TargetType);
			return value;
		}

		public virtual IExpression TransformVariableDeclarationExpression(IVariableDeclarationExpression value)
		{
			if (value == null) return null;
			value.Variable = this.TransformVariableDeclaration(value.Variable);
			return value;
		}

		public virtual IExpression TransformVariableReferenceExpression(IVariableReferenceExpression value)
		{
			if (value == null) return null;
			value.Variable = this.TransformVariableReference(value.Variable);
			return value;
		}

		public virtual IStatement TransformAttachEventStatement(IAttachEventStatement value)
		{
			if (value == null) return null;
			value.Event = (IEventReferenceExpression)this.TransformExpression(value.Event);
			value.Listener = this.TransformExpression(value.Listener);
			return value;
		}

		public virtual IStatement TransformBlockStatement(IBlockStatement value)
		{
			if (value == null) return null;
			IStatementCollection statements = this.TransformStatementCollection(value.Statements);
			if (statements != value.Statements)
			{
				value.Statements.Clear();
				value.Statements.AddRange(statements);
			}
			return value;
		}

		public virtual IStatement TransformBreakStatement(IBreakStatement value)
		{
			return value;
		}

		public virtual IStatement TransformCommentStatement(ICommentStatement value)
		{
			return value;
		}

		public virtual IStatement TransformConditionStatement(IConditionStatement value)
		{
			if (value == null) return null;
			value.Condition = this.TransformExpression(value.Condition);
			value.Then = (IBlockStatement)this.TransformStatement(value.Then);
			value.Else = (IBlockStatement)this.TransformStatement(value.Else);
			return value;
		}

		public virtual IStatement TransformContinueStatement(IContinueStatement value)
		{
			return value;
		}

		public virtual IStatement TransformDebugBreakStatement(IDebugBreakStatement value)
		{
			return value;
		}

		public virtual IStatement TransformDoStatement(IDoStatement value)
		{
			if (value == null) return null;
			value.Condition = this.TransformExpression(value.Condition);
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			return value;
		}

		public virtual IStatement TransformExpressionStatement(IExpressionStatement value)
		{
			if (value == null) return null;
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IStatement TransformFixedStatement(IFixedStatement value)
		{
			if (value == null) return null;
			value.Variable = this.TransformVariableDeclaration(value.Variable);
			value.Expression = this.TransformExpression(value.Expression);
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			return value;
		}

		public virtual IStatement TransformForEachStatement(IForEachStatement value)
		{
			if (value == null) return null;
			value.Variable = this.TransformVariableDeclaration(value.Variable);
			value.Expression = this.TransformExpression(value.Expression);
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			return value;
		}

		public virtual IStatement TransformForStatement(IForStatement value)
		{
			if (value == null) return null;
			value.Initializer = this.TransformStatement(value.Initializer);
			value.Condition = this.TransformExpression(value.Condition);
			value.Increment = this.TransformStatement(value.Increment);
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			return value;
		}

		public virtual IStatement TransformGotoStatement(IGotoStatement value)
		{
			return value;
		}

		public virtual IStatement TransformLabeledStatement(ILabeledStatement value)
		{
			if (value == null) return null;
			value.Statement = this.TransformStatement(value.Statement);
			return value;
		}

		public virtual IStatement TransformLockStatement(ILockStatement value)
		{
			if (value == null) return null;
			value.Expression = this.TransformExpression(value.Expression);
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			return value;
		}

		public virtual IStatement TransformMemoryCopyStatement(IMemoryCopyStatement value)
		{
			if (value == null) return null;
			value.Destination = this.TransformExpression(value.Destination);
			value.Source = this.TransformExpression(value.Source);
			value.Length = this.TransformExpression(value.Length);
			return value;
		}

		public virtual IStatement TransformMemoryInitializeStatement(IMemoryInitializeStatement value)
		{
			if (value == null) return null;
			value.Offset = this.TransformExpression(value.Offset);
			value.Value = this.TransformExpression(value.Value);
			value.Length = this.TransformExpression(value.Length);
			return value;
		}

		public virtual IStatement TransformMethodReturnStatement(IMethodReturnStatement value)
		{
			if (value == null) return null;
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IStatement TransformMethodYieldBreakStatement(IMethodYieldBreakStatement value)
		{
			return value;
		}

		public virtual IStatement TransformMethodYieldReturnStatement(IMethodYieldReturnStatement value)
		{
			if (value == null) return null;
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IStatement TransformRemoveEventStatement(IRemoveEventStatement value)
		{
			if (value == null) return null;
			value.Event = (IEventReferenceExpression)this.TransformExpression(value.Event);
			value.Listener = this.TransformExpression(value.Listener);
			return value;
		}

		public virtual IStatement TransformSwitchStatement(ISwitchStatement value)
		{
			if (value == null) return null;
			value.Expression = this.TransformExpression(value.Expression);
			ISwitchCaseCollection cases = this.TransformSwitchCaseCollection(value.Cases);
			if (cases != value.Cases)
			{
				value.Cases.Clear();
				value.Cases.AddRange(cases);
			}
			return value;
		}

		public virtual IStatement TransformThrowExceptionStatement(IThrowExceptionStatement value)
		{
			if (value == null) return null;
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IStatement TransformTryCatchFinallyStatement(ITryCatchFinallyStatement value)
		{
			if (value == null) return null;
			value.Try = (IBlockStatement)this.TransformStatement(value.Try);
			ICatchClauseCollection catchClauses = this.TransformCatchClauseCollection(value.CatchClauses);
			if (catchClauses != value.CatchClauses)
			{
				value.CatchClauses.Clear();
				value.CatchClauses.AddRange(catchClauses);
			}
			value.Finally = (IBlockStatement)this.TransformStatement(value.Finally);
			value.Fault = (IBlockStatement)this.TransformStatement(value.Fault);
			return value;
		}

		public virtual IStatement TransformUsingStatement(IUsingStatement value)
		{
			if (value == null) return null;
			value.Expression = this.TransformExpression(value.Expression);
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			return value;
		}

		public virtual IStatement TransformWhileStatement(IWhileStatement value)
		{
			if (value == null) return null;
			value.Condition = this.TransformExpression(value.Condition);
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			return value;
		}

		public virtual IType TransformArrayType(IArrayType value)
		{
			if (value == null) return null;
			value.ElementType = this.TransformType(value.ElementType);
			IArrayDimensionCollection dimensions = this.TransformArrayDimensionCollection(value.Dimensions);
			if (dimensions != value.Dimensions)
			{
				value.Dimensions.Clear();
				value.Dimensions.AddRange(dimensions);
			}
			return value;
		}

		public virtual IType TransformPointerType(IPointerType value)
		{
			if (value == null) return null;
			value.ElementType = this.TransformType(value.ElementType);
			return value;
		}

		public virtual IType TransformReferenceType(IReferenceType value)
		{
			if (value == null) return null;
			value.ElementType = this.TransformType(value.ElementType);
			return value;
		}

		public virtual IType TransformOptionalModifier(IOptionalModifier value)
		{
			if (value == null) return null;
			value.Modifier = this.TransformTypeReference(value.Modifier);
			value.ElementType = this.TransformType(value.ElementType);
			return value;
		}

		public virtual IType TransformRequiredModifier(IRequiredModifier value)
		{
			if (value == null) return null;
			value.Modifier = this.TransformTypeReference(value.Modifier);
			value.ElementType = this.TransformType(value.ElementType);
			return value;
		}

		public virtual IResource TransformEmbeddedResource(IEmbeddedResource value)
		{
			return value;
		}

		public virtual IResource TransformFileResource(IFileResource value)
		{
			return value;
		}

		public virtual IAssembly TransformAssembly(IAssembly value)
		{
			if (value == null) return null;
			IModuleCollection modules = this.TransformModuleCollection(value.Modules);
			if (modules != value.Modules)
			{
				value.Modules.Clear();
				value.Modules.AddRange(modules);
			}
			IResourceCollection resources = this.TransformResourceCollection(value.Resources);
			if (resources != value.Resources)
			{
				value.Resources.Clear();
				value.Resources.AddRange(resources);
			}
			value.Context = this.TransformModule(value.Context);
			ICustomAttributeCollection attributes = this.TransformCustomAttributeCollection(value.Attributes);
			if (attributes != value.Attributes)
			{
				value.Attributes.Clear();
				value.Attributes.AddRange(attributes);
			}
			return value;
		}

		public virtual IAssemblyReference TransformAssemblyReference(IAssemblyReference value)
		{
			if (value == null) return null;
			value.Context = this.TransformModule(value.Context);
			return value;
		}

		public virtual IModule TransformModule(IModule value)
		{
			if (value == null) return null;
			ITypeDeclarationCollection types = this.TransformTypeDeclarationCollection(value.Types);
			if (types != value.Types)
			{
				value.Types.Clear();
				value.Types.AddRange(types);
			}
			IAssemblyReferenceCollection assemblyReferences = this.TransformAssemblyReferenceCollection(value.AssemblyReferences);
			if (assemblyReferences != value.AssemblyReferences)
			{
				value.AssemblyReferences.Clear();
				value.AssemblyReferences.AddRange(assemblyReferences);
			}
			IModuleReferenceCollection moduleReferences = this.TransformModuleReferenceCollection(value.ModuleReferences);
			if (moduleReferences != value.ModuleReferences)
			{
				value.ModuleReferences.Clear();
				value.ModuleReferences.AddRange(moduleReferences);
			}
			IUnmanagedResourceCollection unmanagedResources = this.TransformUnmanagedResourceCollection(value.UnmanagedResources);
			if (unmanagedResources != value.UnmanagedResources)
			{
				value.UnmanagedResources.Clear();
				value.UnmanagedResources.AddRange(unmanagedResources);
			}
			ICustomAttributeCollection attributes = this.TransformCustomAttributeCollection(value.Attributes);
			if (attributes != value.Attributes)
			{
				value.Attributes.Clear();
				value.Attributes.AddRange(attributes);
			}
			value.Context = this.TransformModule(value.Context);
			return value;
		}

		public virtual IModuleReference TransformModuleReference(IModuleReference value)
		{
			if (value == null) return null;
			value.Context = this.TransformModule(value.Context);
			return value;
		}

		public virtual INamespace TransformNamespace(INamespace value)
		{
			if (value == null) return null;
			ITypeDeclarationCollection types = this.TransformTypeDeclarationCollection(value.Types);
			if (types != value.Types)
			{
				value.Types.Clear();
				value.Types.AddRange(types);
			}
			return value;
		}

		public virtual ITypeDeclaration TransformTypeDeclaration(ITypeDeclaration value)
		{
			if (value == null) return null;
			value.BaseType = this.TransformTypeReference(value.BaseType);
			IMethodDeclarationCollection methods = this.TransformMethodDeclarationCollection(value.Methods);
			if (methods != value.Methods)
			{
				value.Methods.Clear();
				value.Methods.AddRange(methods);
			}
			IFieldDeclarationCollection fields = this.TransformFieldDeclarationCollection(value.Fields);
			if (fields != value.Fields)
			{
				value.Fields.Clear();
				value.Fields.AddRange(fields);
			}
			IPropertyDeclarationCollection properties = this.TransformPropertyDeclarationCollection(value.Properties);
			if (properties != value.Properties)
			{
				value.Properties.Clear();
				value.Properties.AddRange(properties);
			}
			IEventDeclarationCollection events = this.TransformEventDeclarationCollection(value.Events);
			if (events != value.Events)
			{
				value.Events.Clear();
				value.Events.AddRange(events);
			}
			ITypeReferenceCollection interfaces = this.TransformTypeReferenceCollection(value.Interfaces);
			if (interfaces != value.Interfaces)
			{
				value.Interfaces.Clear();
				value.Interfaces.AddRange(interfaces);
			}
			ITypeDeclarationCollection nestedTypes = this.TransformTypeDeclarationCollection(value.NestedTypes);
			if (nestedTypes != value.NestedTypes)
			{
				value.NestedTypes.Clear();
				value.NestedTypes.AddRange(nestedTypes);
			}
			ITypeCollection genericArguments = this.TransformTypeCollection(value.GenericArguments);
			if (genericArguments != value.GenericArguments)
			{
				value.GenericArguments.Clear();
				value.GenericArguments.AddRange(genericArguments);
			}
			ICustomAttributeCollection attributes = this.TransformCustomAttributeCollection(value.Attributes);
			if (attributes != value.Attributes)
			{
				value.Attributes.Clear();
				value.Attributes.AddRange(attributes);
			}
			return value;
		}

		public virtual ITypeReference TransformTypeReference(ITypeReference value)
		{
			if (value == null) return null;
			ITypeCollection genericArguments = this.TransformTypeCollection(value.GenericArguments);
			if (genericArguments != value.GenericArguments)
			{
				value.GenericArguments.Clear();
				value.GenericArguments.AddRange(genericArguments);
			}
			return value;
		}

		public virtual IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
		{
			if (value == null) return null;
			IMethodReferenceCollection overrides = this.TransformMethodReferenceCollection(value.Overrides);
			if (overrides != value.Overrides)
			{
				value.Overrides.Clear();
				value.Overrides.AddRange(overrides);
			}
			value.Body = this.TransformMethodBodyObject(value.Body);
			value.ReturnType = this.TransformMethodReturnType(value.ReturnType);
			IParameterDeclarationCollection parameters = this.TransformParameterDeclarationCollection(value.Parameters);
			if (parameters != value.Parameters)
			{
				value.Parameters.Clear();
				value.Parameters.AddRange(parameters);
			}
			ITypeCollection genericArguments = this.TransformTypeCollection(value.GenericArguments);
			if (genericArguments != value.GenericArguments)
			{
				value.GenericArguments.Clear();
				value.GenericArguments.AddRange(genericArguments);
			}
			ICustomAttributeCollection attributes = this.TransformCustomAttributeCollection(value.Attributes);
			if (attributes != value.Attributes)
			{
				value.Attributes.Clear();
				value.Attributes.AddRange(attributes);
			}
			return value;
		}

		public virtual IMethodReference TransformMethodReference(IMethodReference value)
		{
			if (value == null) return null;
			ITypeCollection genericArguments = this.TransformTypeCollection(value.GenericArguments);
			if (genericArguments != value.GenericArguments)
			{
				value.GenericArguments.Clear();
				value.GenericArguments.AddRange(genericArguments);
			}
			return value;
		}

		public virtual IFieldDeclaration TransformFieldDeclaration(IFieldDeclaration value)
		{
			if (value == null) return null;
			value.Initializer = this.TransformExpression(value.Initializer);
			ICustomAttributeCollection attributes = this.TransformCustomAttributeCollection(value.Attributes);
			if (attributes != value.Attributes)
			{
				value.Attributes.Clear();
				value.Attributes.AddRange(attributes);
			}
			value.FieldType = this.TransformType(value.FieldType);
			value.GenericField = this.TransformFieldReference(value.GenericField);
			return value;
		}

		public virtual IFieldReference TransformFieldReference(IFieldReference value)
		{
			return value;
		}

		public virtual IPropertyDeclaration TransformPropertyDeclaration(IPropertyDeclaration value)
		{
			if (value == null) return null;
			value.SetMethod = this.TransformMethodReference(value.SetMethod);
			value.GetMethod = this.TransformMethodReference(value.GetMethod);
			value.Initializer = this.TransformExpression(value.Initializer);
			value.PropertyType = this.TransformType(value.PropertyType);
			IParameterDeclarationCollection parameters = this.TransformParameterDeclarationCollection(value.Parameters);
			if (parameters != value.Parameters)
			{
				value.Parameters.Clear();
				value.Parameters.AddRange(parameters);
			}
			value.GenericProperty = this.TransformPropertyReference(value.GenericProperty);
			ICustomAttributeCollection attributes = this.TransformCustomAttributeCollection(value.Attributes);
			if (attributes != value.Attributes)
			{
				value.Attributes.Clear();
				value.Attributes.AddRange(attributes);
			}
			return value;
		}

		public virtual IPropertyReference TransformPropertyReference(IPropertyReference value)
		{
			return value;
		}

		public virtual IEventDeclaration TransformEventDeclaration(IEventDeclaration value)
		{
			if (value == null) return null;
			value.AddMethod = this.TransformMethodReference(value.AddMethod);
			value.RemoveMethod = this.TransformMethodReference(value.RemoveMethod);
			value.InvokeMethod = this.TransformMethodReference(value.InvokeMethod);
			value.EventType = this.TransformTypeReference(value.EventType);
			value.GenericEvent = this.TransformEventReference(value.GenericEvent);
			ICustomAttributeCollection attributes = this.TransformCustomAttributeCollection(value.Attributes);
			if (attributes != value.Attributes)
			{
				value.Attributes.Clear();
				value.Attributes.AddRange(attributes);
			}
			return value;
		}

		public virtual IEventReference TransformEventReference(IEventReference value)
		{
			return value;
		}

		public virtual IParameterDeclaration TransformParameterDeclaration(IParameterDeclaration value)
		{
			if (value == null) return null;
			value.ParameterType = this.TransformType(value.ParameterType);
			ICustomAttributeCollection attributes = this.TransformCustomAttributeCollection(value.Attributes);
			if (attributes != value.Attributes)
			{
				value.Attributes.Clear();
				value.Attributes.AddRange(attributes);
			}
			return value;
		}

		public virtual IMethodReturnType TransformMethodReturnType(IMethodReturnType value)
		{
			if (value == null) return null;
			value.Type = this.TransformType(value.Type);
			ICustomAttributeCollection attributes = this.TransformCustomAttributeCollection(value.Attributes);
			if (attributes != value.Attributes)
			{
				value.Attributes.Clear();
				value.Attributes.AddRange(attributes);
			}
			return value;
		}

		public virtual IMethodBody TransformMethodBody(IMethodBody value)
		{
			if (value == null) return null;
			IVariableDeclarationCollection localVariables = this.TransformVariableDeclarationCollection(value.LocalVariables);
			if (localVariables != value.LocalVariables)
			{
				value.LocalVariables.Clear();
				value.LocalVariables.AddRange(localVariables);
			}
			IExceptionHandlerCollection exceptionHandlers = this.TransformExceptionHandlerCollection(value.ExceptionHandlers);
			if (exceptionHandlers != value.ExceptionHandlers)
			{
				value.ExceptionHandlers.Clear();
				value.ExceptionHandlers.AddRange(exceptionHandlers);
			}
			IInstructionCollection instructions = this.TransformInstructionCollection(value.Instructions);
			if (instructions != value.Instructions)
			{
				value.Instructions.Clear();
				value.Instructions.AddRange(instructions);
			}
			return value;
		}

		public virtual ICustomAttribute TransformCustomAttribute(ICustomAttribute value)
		{
			if (value == null) return null;
			value.Constructor = this.TransformMethodReference(value.Constructor);
			IExpressionCollection arguments = this.TransformExpressionCollection(value.Arguments);
			if (arguments != value.Arguments)
			{
				value.Arguments.Clear();
				value.Arguments.AddRange(arguments);
			}
			return value;
		}

		public virtual IVariableDeclaration TransformVariableDeclaration(IVariableDeclaration value)
		{
			if (value == null) return null;
			value.VariableType = this.TransformType(value.VariableType);
			return value;
		}

		public virtual IVariableReference TransformVariableReference(IVariableReference value)
		{
			return value;
		}

		public virtual ICatchClause TransformCatchClause(ICatchClause value)
		{
			if (value == null) return null;
			value.Variable = this.TransformVariableDeclaration(value.Variable);
			value.Condition = this.TransformExpression(value.Condition);
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			return value;
		}

		public virtual IConditionCase TransformConditionCase(IConditionCase value)
		{
			if (value == null) return null;
			value.Condition = this.TransformExpression(value.Condition);
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			return value;
		}

		public virtual IDefaultCase TransformDefaultCase(IDefaultCase value)
		{
			if (value == null) return null;
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			return value;
		}

		public virtual IArrayDimension TransformArrayDimension(IArrayDimension value)
		{
			return value;
		}

		public virtual IExceptionHandler TransformExceptionHandler(IExceptionHandler value)
		{
			if (value == null) return null;
			value.CatchType = this.TransformType(value.CatchType);
			return value;
		}

		public virtual IInstruction TransformInstruction(IInstruction value)
		{
			return value;
		}

		public virtual IUnmanagedResource TransformUnmanagedResource(IUnmanagedResource value)
		{
			return value;
		}

		public virtual IFromClause TransformFromClause(IFromClause value)
		{
			if (value == null) return null;
			value.Variable = this.TransformVariableDeclaration(value.Variable);
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IWhereClause TransformWhereClause(IWhereClause value)
		{
			if (value == null) return null;
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual ILetClause TransformLetClause(ILetClause value)
		{
			if (value == null) return null;
			value.Variable = this.TransformVariableDeclaration(value.Variable);
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IJoinClause TransformJoinClause(IJoinClause value)
		{
			if (value == null) return null;
			value.Variable = this.TransformVariableDeclaration(value.Variable);
			value.In = this.TransformExpression(value.In);
			value.On = this.TransformExpression(value.On);
			value.Equality = this.TransformExpression(value.Equality);
			value.Into = this.TransformVariableDeclaration(value.Into);
			return value;
		}

		public virtual IOrderClause TransformOrderClause(IOrderClause value)
		{
			if (value == null) return null;
			IExpressionAndDirectionCollection expressionAndDirections = this.TransformExpressionAndDirectionCollection(value.ExpressionAndDirections);
			if (expressionAndDirections != value.ExpressionAndDirections)
			{
				value.ExpressionAndDirections.Clear();
				value.ExpressionAndDirections.AddRange(expressionAndDirections);
			}
			return value;
		}

		public virtual ISelectOperation TransformSelectOperation(ISelectOperation value)
		{
			if (value == null) return null;
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IGroupOperation TransformGroupOperation(IGroupOperation value)
		{
			if (value == null) return null;
			value.Item = this.TransformExpression(value.Item);
			value.Key = this.TransformExpression(value.Key);
			return value;
		}

		public virtual IQueryBody TransformQueryBody(IQueryBody value)
		{
			if (value == null) return null;
			IQueryClauseCollection clauses = this.TransformQueryClauseCollection(value.Clauses);
			if (clauses != value.Clauses)
			{
				value.Clauses.Clear();
				value.Clauses.AddRange(clauses);
			}
			value.Operation = this.TransformQueryOperation(value.Operation);
			value.Continuation = this.TransformQueryContinuation(value.Continuation);
			return value;
		}

		public virtual IQueryContinuation TransformQueryContinuation(IQueryContinuation value)
		{
			if (value == null) return null;
			value.Variable = this.TransformVariableDeclaration(value.Variable);
			value.Body = this.TransformQueryBody(value.Body);
			return value;
		}

		public virtual IGenericParameter TransformGenericParameter(IGenericParameter value)
		{
			if (value == null) return null;
			ITypeCollection constraints = this.TransformTypeCollection(value.Constraints);
			if (constraints != value.Constraints)
			{
				value.Constraints.Clear();
				value.Constraints.AddRange(constraints);
			}
			ICustomAttributeCollection attributes = this.TransformCustomAttributeCollection(value.Attributes);
			if (attributes != value.Attributes)
			{
				value.Attributes.Clear();
				value.Attributes.AddRange(attributes);
			}
			return value;
		}

		public virtual IGenericArgument TransformGenericArgument(IGenericArgument value)
		{
			return value;
		}

		public virtual IFunctionPointer TransformFunctionPointer(IFunctionPointer value)
		{
			if (value == null) return null;
			value.ReturnType = this.TransformMethodReturnType(value.ReturnType);
			IParameterDeclarationCollection parameters = this.TransformParameterDeclarationCollection(value.Parameters);
			if (parameters != value.Parameters)
			{
				value.Parameters.Clear();
				value.Parameters.AddRange(parameters);
			}
			return value;
		}

		public virtual IExpressionAndDirection TransformExpressionAndDirection(IExpressionAndDirection value)
		{
			if (value == null) return null;
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IArrayDimensionCollection TransformArrayDimensionCollection(IArrayDimensionCollection value)
		{
			if (value == null) return null;
			IArrayDimensionCollection result = new Reflector.CodeModel.Memory.ArrayDimensionCollection();
			foreach (IArrayDimension item in value)
			{
				result.Add(this.TransformArrayDimension(item));
			}
			return result;
		}

		public virtual IAssemblyCollection TransformAssemblyCollection(IAssemblyCollection value)
		{
			if (value == null) return null;
			IAssemblyCollection result = new Reflector.CodeModel.Memory.AssemblyCollection();
			foreach (IAssembly item in value)
			{
				result.Add(this.TransformAssembly(item));
			}
			return result;
		}

		public virtual IAssemblyLocationCollection TransformAssemblyLocationCollection(IAssemblyLocationCollection value)
		{
			return value;
		}

		public virtual IAssemblyReferenceCollection TransformAssemblyReferenceCollection(IAssemblyReferenceCollection value)
		{
			if (value == null) return null;
			IAssemblyReferenceCollection result = new Reflector.CodeModel.Memory.AssemblyReferenceCollection();
			foreach (IAssemblyReference item in value)
			{
				result.Add(this.TransformAssemblyReference(item));
			}
			return result;
		}

		public virtual ICatchClauseCollection TransformCatchClauseCollection(ICatchClauseCollection value)
		{
			if (value == null) return null;
			ICatchClauseCollection result = new Reflector.CodeModel.Memory.CatchClauseCollection();
			foreach (ICatchClause item in value)
			{
				result.Add(this.TransformCatchClause(item));
			}
			return result;
		}

		public virtual ICustomAttributeCollection TransformCustomAttributeCollection(ICustomAttributeCollection value)
		{
			if (value == null) return null;
			ICustomAttributeCollection result = new Reflector.CodeModel.Memory.CustomAttributeCollection();
			foreach (ICustomAttribute item in value)
			{
				result.Add(this.TransformCustomAttribute(item));
			}
			return result;
		}

		public virtual IEventDeclarationCollection TransformEventDeclarationCollection(IEventDeclarationCollection value)
		{
			if (value == null) return null;
			IEventDeclarationCollection result = new Reflector.CodeModel.Memory.EventDeclarationCollection();
			foreach (IEventDeclaration item in value)
			{
				result.Add(this.TransformEventDeclaration(item));
			}
			return result;
		}

		public virtual IExceptionHandlerCollection TransformExceptionHandlerCollection(IExceptionHandlerCollection value)
		{
			if (value == null) return null;
			IExceptionHandlerCollection result = new Reflector.CodeModel.Memory.ExceptionHandlerCollection();
			foreach (IExceptionHandler item in value)
			{
				result.Add(this.TransformExceptionHandler(item));
			}
			return result;
		}

		public virtual IExpressionAndDirectionCollection TransformExpressionAndDirectionCollection(IExpressionAndDirectionCollection value)
		{
			if (value == null) return null;
			IExpressionAndDirectionCollection result = new Reflector.CodeModel.Memory.ExpressionAndDirectionCollection();
			foreach (IExpressionAndDirection item in value)
			{
				result.Add(this.TransformExpressionAndDirection(item));
			}
			return result;
		}

		public virtual IExpressionCollection TransformExpressionCollection(IExpressionCollection value)
		{
			if (value == null) return null;
			IExpressionCollection result = new Reflector.CodeModel.Memory.ExpressionCollection();
			foreach (IExpression item in value)
			{
				result.Add(this.TransformExpression(item));
			}
			return result;
		}

		public virtual IFieldDeclarationCollection TransformFieldDeclarationCollection(IFieldDeclarationCollection value)
		{
			if (value == null) return null;
			IFieldDeclarationCollection result = new Reflector.CodeModel.Memory.FieldDeclarationCollection();
			foreach (IFieldDeclaration item in value)
			{
				result.Add(this.TransformFieldDeclaration(item));
			}
			return result;
		}

		public virtual IInstructionCollection TransformInstructionCollection(IInstructionCollection value)
		{
			if (value == null) return null;
			IInstructionCollection result = new Reflector.CodeModel.Memory.InstructionCollection();
			foreach (IInstruction item in value)
			{
				result.Add(this.TransformInstruction(item));
			}
			return result;
		}

		public virtual IMethodDeclarationCollection TransformMethodDeclarationCollection(IMethodDeclarationCollection value)
		{
			if (value == null) return null;
			IMethodDeclarationCollection result = new Reflector.CodeModel.Memory.MethodDeclarationCollection();
			foreach (IMethodDeclaration item in value)
			{
				result.Add(this.TransformMethodDeclaration(item));
			}
			return result;
		}

		public virtual IMethodReferenceCollection TransformMethodReferenceCollection(IMethodReferenceCollection value)
		{
			if (value == null) return null;
			IMethodReferenceCollection result = new Reflector.CodeModel.Memory.MethodReferenceCollection();
			foreach (IMethodReference item in value)
			{
				result.Add(this.TransformMethodReference(item));
			}
			return result;
		}

		public virtual IModuleCollection TransformModuleCollection(IModuleCollection value)
		{
			if (value == null) return null;
			IModuleCollection result = new Reflector.CodeModel.Memory.ModuleCollection();
			foreach (IModule item in value)
			{
				result.Add(this.TransformModule(item));
			}
			return result;
		}

		public virtual IModuleReferenceCollection TransformModuleReferenceCollection(IModuleReferenceCollection value)
		{
			if (value == null) return null;
			IModuleReferenceCollection result = new Reflector.CodeModel.Memory.ModuleReferenceCollection();
			foreach (IModuleReference item in value)
			{
				result.Add(this.TransformModuleReference(item));
			}
			return result;
		}

		public virtual INamespaceCollection TransformNamespaceCollection(INamespaceCollection value)
		{
			if (value == null) return null;
			foreach (INamespace item in value)
			{
				this.TransformNamespace(item);
			}
			return value;
		}

		public virtual IParameterDeclarationCollection TransformParameterDeclarationCollection(IParameterDeclarationCollection value)
		{
			if (value == null) return null;
			IParameterDeclarationCollection result = new Reflector.CodeModel.Memory.ParameterDeclarationCollection();
			foreach (IParameterDeclaration item in value)
			{
				result.Add(this.TransformParameterDeclaration(item));
			}
			return result;
		}

		public virtual IPropertyDeclarationCollection TransformPropertyDeclarationCollection(IPropertyDeclarationCollection value)
		{
			if (value == null) return null;
			IPropertyDeclarationCollection result = new Reflector.CodeModel.Memory.PropertyDeclarationCollection();
			foreach (IPropertyDeclaration item in value)
			{
				result.Add(this.TransformPropertyDeclaration(item));
			}
			return result;
		}

		public virtual IQueryClauseCollection TransformQueryClauseCollection(IQueryClauseCollection value)
		{
			if (value == null) return null;
			IQueryClauseCollection result = new Reflector.CodeModel.Memory.QueryClauseCollection();
			foreach (IQueryClause item in value)
			{
				result.Add(this.TransformQueryClause(item));
			}
			return result;
		}

		public virtual IResourceCollection TransformResourceCollection(IResourceCollection value)
		{
			if (value == null) return null;
			IResourceCollection result = new Reflector.CodeModel.Memory.ResourceCollection();
			foreach (IResource item in value)
			{
				result.Add(this.TransformResource(item));
			}
			return result;
		}

		public virtual IStatementCollection TransformStatementCollection(IStatementCollection value)
		{
			if (value == null) return null;
			IStatementCollection result = new Reflector.CodeModel.Memory.StatementCollection();
			foreach (IStatement item in value)
			{
				result.Add(this.TransformStatement(item));
			}
			return result;
		}

		public virtual IStringCollection TransformStringCollection(IStringCollection value)
		{
			return value;
		}

		public virtual ISwitchCaseCollection TransformSwitchCaseCollection(ISwitchCaseCollection value)
		{
			if (value == null) return null;
			ISwitchCaseCollection result = new Reflector.CodeModel.Memory.SwitchCaseCollection();
			foreach (ISwitchCase item in value)
			{
				result.Add(this.TransformSwitchCase(item));
			}
			return result;
		}

		public virtual ITypeCollection TransformTypeCollection(ITypeCollection value)
		{
			if (value == null) return null;
			ITypeCollection result = new Reflector.CodeModel.Memory.TypeCollection();
			foreach (IType item in value)
			{
				result.Add(this.TransformType(item));
			}
			return result;
		}

		public virtual ITypeDeclarationCollection TransformTypeDeclarationCollection(ITypeDeclarationCollection value)
		{
			if (value == null) return null;
			ITypeDeclarationCollection result = new Reflector.CodeModel.Memory.TypeDeclarationCollection();
			foreach (ITypeDeclaration item in value)
			{
				result.Add(this.TransformTypeDeclaration(item));
			}
			return result;
		}

		public virtual ITypeReferenceCollection TransformTypeReferenceCollection(ITypeReferenceCollection value)
		{
			if (value == null) return null;
			ITypeReferenceCollection result = new Reflector.CodeModel.Memory.TypeReferenceCollection();
			foreach (ITypeReference item in value)
			{
				result.Add(this.TransformTypeReference(item));
			}
			return result;
		}

		public virtual IUnmanagedResourceCollection TransformUnmanagedResourceCollection(IUnmanagedResourceCollection value)
		{
			if (value == null) return null;
			IUnmanagedResourceCollection result = new Reflector.CodeModel.Memory.UnmanagedResourceCollection();
			foreach (IUnmanagedResource item in value)
			{
				result.Add(this.TransformUnmanagedResource(item));
			}
			return result;
		}

		public virtual IVariableDeclarationCollection TransformVariableDeclarationCollection(IVariableDeclarationCollection value)
		{
			if (value == null) return null;
			IVariableDeclarationCollection result = new Reflector.CodeModel.Memory.VariableDeclarationCollection();
			foreach (IVariableDeclaration item in value)
			{
				result.Add(this.TransformVariableDeclaration(item));
			}
			return result;
		}
	}
}
