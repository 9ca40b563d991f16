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
			if (value is IGroupOperation2) return this.TransformGroupOperation2((IGroupOperation2)value);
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
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformAddressOfExpression(IAddressOfExpression value)
		{
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformAddressOutExpression(IAddressOutExpression value)
		{
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformAddressReferenceExpression(IAddressReferenceExpression value)
		{
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformAnonymousMethodExpression(IAnonymousMethodExpression value)
		{
			value.DelegateType = this.TransformType(value.DelegateType);
			this.TransformParameterDeclarationCollection(value.Parameters);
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
			value.Type = this.TransformType(value.Type);
			this.TransformExpressionCollection(value.Dimensions);
			value.Initializer = (IBlockExpression)this.TransformExpression(value.Initializer);
			return value;
		}

		public virtual IExpression TransformArrayIndexerExpression(IArrayIndexerExpression value)
		{
			value.Target = this.TransformExpression(value.Target);
			this.TransformExpressionCollection(value.Indices);
			return value;
		}

		public virtual IExpression TransformAssignExpression(IAssignExpression value)
		{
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
			value.Right = this.TransformExpression(value.Right);
			value.Left = this.TransformExpression(value.Left);
			return value;
		}

		public virtual IExpression TransformBlockExpression(IBlockExpression value)
		{
			this.TransformExpressionCollection(value.Expressions);
			return value;
		}

		public virtual IExpression TransformCanCastExpression(ICanCastExpression value)
		{
			value.TargetType = this.TransformType(value.TargetType);
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformCastExpression(ICastExpression value)
		{
			value.TargetType = this.TransformType(value.TargetType);
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformConditionExpression(IConditionExpression value)
		{
			value.Condition = this.TransformExpression(value.Condition);
			value.Then = this.TransformExpression(value.Then);
			value.Else = this.TransformExpression(value.Else);
			return value;
		}

		public virtual IExpression TransformDelegateCreateExpression(IDelegateCreateExpression value)
		{
			value.DelegateType = this.TransformTypeReference(value.DelegateType);
			value.Target = this.TransformExpression(value.Target);
			value.Method = this.TransformMethodReference(value.Method);
			return value;
		}

		public virtual IExpression TransformDelegateInvokeExpression(IDelegateInvokeExpression value)
		{
			value.Target = this.TransformExpression(value.Target);
			this.TransformExpressionCollection(value.Arguments);
			return value;
		}

		public virtual IExpression TransformDynamicBinaryExpression(IDynamicBinaryExpression value)
		{
			value.Right = this.TransformExpression(value.Right);
			value.Left = this.TransformExpression(value.Left);
			return value;
		}

		public virtual IExpression TransformDynamicMethodReferenceExpression(IDynamicMethodReferenceExpression value)
		{
			value.Target = this.TransformExpression(value.Target);
			return value;
		}

		public virtual IExpression TransformDynamicPropertyIndexerExpression(IDynamicPropertyIndexerExpression value)
		{
			value.Target = (IDynamicPropertyReferenceExpression)this.TransformExpression(value.Target);
			this.TransformExpressionCollection(value.Indices);
			return value;
		}

		public virtual IExpression TransformDynamicPropertyReferenceExpression(IDynamicPropertyReferenceExpression value)
		{
			value.Target = this.TransformExpression(value.Target);
			return value;
		}

		public virtual IExpression TransformDynamicUnaryExpression(IDynamicUnaryExpression value)
		{
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformEventReferenceExpression(IEventReferenceExpression value)
		{
			value.Target = this.TransformExpression(value.Target);
			value.Event = this.TransformEventReference(value.Event);
			return value;
		}

		public virtual IExpression TransformFieldOfExpression(IFieldOfExpression value)
		{
			value.Field = this.TransformFieldReference(value.Field);
			value.Type = this.TransformTypeReference(value.Type);
			return value;
		}

		public virtual IExpression TransformFieldReferenceExpression(IFieldReferenceExpression value)
		{
			value.Target = this.TransformExpression(value.Target);
			value.Field = this.TransformFieldReference(value.Field);
			return value;
		}

		public virtual IExpression TransformGenericDefaultExpression(IGenericDefaultExpression value)
		{
			value.GenericArgument = this.TransformGenericArgument(value.GenericArgument);
			return value;
		}

		public virtual IExpression TransformLambdaExpression(ILambdaExpression value)
		{
			this.TransformVariableDeclarationCollection(value.Parameters);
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
			value.Value = this.TransformExpression(value.Value);
			return value;
		}

		public virtual IExpression TransformMethodInvokeExpression(IMethodInvokeExpression value)
		{
			value.Method = this.TransformExpression(value.Method);
			this.TransformExpressionCollection(value.Arguments);
			return value;
		}

		public virtual IExpression TransformMethodOfExpression(IMethodOfExpression value)
		{
			value.Method = this.TransformMethodReference(value.Method);
			value.Type = this.TransformTypeReference(value.Type);
			return value;
		}

		public virtual IExpression TransformMethodReferenceExpression(IMethodReferenceExpression value)
		{
			value.Target = this.TransformExpression(value.Target);
			value.Method = this.TransformMethodReference(value.Method);
			return value;
		}

		public virtual IExpression TransformNullCoalescingExpression(INullCoalescingExpression value)
		{
			value.Condition = this.TransformExpression(value.Condition);
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformObjectCreateExpression(IObjectCreateExpression value)
		{
			value.Type = this.TransformType(value.Type);
			value.Constructor = this.TransformMethodReference(value.Constructor);
			this.TransformExpressionCollection(value.Arguments);
			value.Initializer = (IBlockExpression)this.TransformExpression(value.Initializer);
			return value;
		}

		public virtual IExpression TransformPropertyIndexerExpression(IPropertyIndexerExpression value)
		{
			value.Target = (IPropertyReferenceExpression)this.TransformExpression(value.Target);
			this.TransformExpressionCollection(value.Indices);
			return value;
		}

		public virtual IExpression TransformPropertyReferenceExpression(IPropertyReferenceExpression value)
		{
			value.Target = this.TransformExpression(value.Target);
			value.Property = this.TransformPropertyReference(value.Property);
			return value;
		}

		public virtual IExpression TransformQueryExpression(IQueryExpression value)
		{
			value.From = this.TransformFromClause(value.From);
			value.Body = this.TransformQueryBody(value.Body);
			return value;
		}

		public virtual IExpression TransformSizeOfExpression(ISizeOfExpression value)
		{
			value.Type = this.TransformType(value.Type);
			return value;
		}

		public virtual IExpression TransformSnippetExpression(ISnippetExpression value)
		{
			return value;
		}

		public virtual IExpression TransformStackAllocateExpression(IStackAllocateExpression value)
		{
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
			value.TargetType = this.TransformType(value.TargetType);
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformTypeOfExpression(ITypeOfExpression value)
		{
			value.Type = this.TransformType(value.Type);
			return value;
		}

		public virtual IExpression TransformTypeOfTypedReferenceExpression(ITypeOfTypedReferenceExpression value)
		{
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformTypeReferenceExpression(ITypeReferenceExpression value)
		{
			value.Type = this.TransformTypeReference(value.Type);
			return value;
		}

		public virtual IExpression TransformTypedReferenceCreateExpression(ITypedReferenceCreateExpression value)
		{
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformUnaryExpression(IUnaryExpression value)
		{
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IExpression TransformValueOfTypedReferenceExpression(IValueOfTypedReferenceExpression value)
		{
			value.Expression = this.TransformExpression(value.Expression);
			value.TargetType = this.TransformType(value.TargetType);
			return value;
		}

		public virtual IExpression TransformVariableDeclarationExpression(IVariableDeclarationExpression value)
		{
			value.Variable = this.TransformVariableDeclaration(value.Variable);
			return value;
		}

		public virtual IExpression TransformVariableReferenceExpression(IVariableReferenceExpression value)
		{
			value.Variable = this.TransformVariableReference(value.Variable);
			return value;
		}

		public virtual IStatement TransformAttachEventStatement(IAttachEventStatement value)
		{
			value.Event = (IEventReferenceExpression)this.TransformExpression(value.Event);
			value.Listener = this.TransformExpression(value.Listener);
			return value;
		}

		public virtual IStatement TransformBlockStatement(IBlockStatement value)
		{
			this.TransformStatementCollection(value.Statements);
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
			value.Condition = this.TransformExpression(value.Condition);
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			return value;
		}

		public virtual IStatement TransformExpressionStatement(IExpressionStatement value)
		{
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IStatement TransformFixedStatement(IFixedStatement value)
		{
			value.Variable = this.TransformVariableDeclaration(value.Variable);
			value.Expression = this.TransformExpression(value.Expression);
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			return value;
		}

		public virtual IStatement TransformForEachStatement(IForEachStatement value)
		{
			value.Variable = this.TransformVariableDeclaration(value.Variable);
			value.Expression = this.TransformExpression(value.Expression);
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			return value;
		}

		public virtual IStatement TransformForStatement(IForStatement value)
		{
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
			value.Statement = this.TransformStatement(value.Statement);
			return value;
		}

		public virtual IStatement TransformLockStatement(ILockStatement value)
		{
			value.Expression = this.TransformExpression(value.Expression);
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			return value;
		}

		public virtual IStatement TransformMemoryCopyStatement(IMemoryCopyStatement value)
		{
			value.Destination = this.TransformExpression(value.Destination);
			value.Source = this.TransformExpression(value.Source);
			value.Length = this.TransformExpression(value.Length);
			return value;
		}

		public virtual IStatement TransformMemoryInitializeStatement(IMemoryInitializeStatement value)
		{
			value.Offset = this.TransformExpression(value.Offset);
			value.Value = this.TransformExpression(value.Value);
			value.Length = this.TransformExpression(value.Length);
			return value;
		}

		public virtual IStatement TransformMethodReturnStatement(IMethodReturnStatement value)
		{
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IStatement TransformMethodYieldBreakStatement(IMethodYieldBreakStatement value)
		{
			return value;
		}

		public virtual IStatement TransformMethodYieldReturnStatement(IMethodYieldReturnStatement value)
		{
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IStatement TransformRemoveEventStatement(IRemoveEventStatement value)
		{
			value.Event = (IEventReferenceExpression)this.TransformExpression(value.Event);
			value.Listener = this.TransformExpression(value.Listener);
			return value;
		}

		public virtual IStatement TransformSwitchStatement(ISwitchStatement value)
		{
			value.Expression = this.TransformExpression(value.Expression);
			this.TransformSwitchCaseCollection(value.Cases);
			return value;
		}

		public virtual IStatement TransformThrowExceptionStatement(IThrowExceptionStatement value)
		{
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IStatement TransformTryCatchFinallyStatement(ITryCatchFinallyStatement value)
		{
			value.Try = (IBlockStatement)this.TransformStatement(value.Try);
			this.TransformCatchClauseCollection(value.CatchClauses);
			value.Finally = (IBlockStatement)this.TransformStatement(value.Finally);
			value.Fault = (IBlockStatement)this.TransformStatement(value.Fault);
			return value;
		}

		public virtual IStatement TransformUsingStatement(IUsingStatement value)
		{
			value.Expression = this.TransformExpression(value.Expression);
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			return value;
		}

		public virtual IStatement TransformWhileStatement(IWhileStatement value)
		{
			value.Condition = this.TransformExpression(value.Condition);
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			return value;
		}

		public virtual IType TransformArrayType(IArrayType value)
		{
			value.ElementType = this.TransformType(value.ElementType);
			this.TransformArrayDimensionCollection(value.Dimensions);
			return value;
		}

		public virtual IType TransformPointerType(IPointerType value)
		{
			value.ElementType = this.TransformType(value.ElementType);
			return value;
		}

		public virtual IType TransformReferenceType(IReferenceType value)
		{
			value.ElementType = this.TransformType(value.ElementType);
			return value;
		}

		public virtual IType TransformOptionalModifier(IOptionalModifier value)
		{
			value.Modifier = this.TransformTypeReference(value.Modifier);
			value.ElementType = this.TransformType(value.ElementType);
			return value;
		}

		public virtual IType TransformRequiredModifier(IRequiredModifier value)
		{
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
			this.TransformModuleCollection(value.Modules);
			this.TransformResourceCollection(value.Resources);
			value.Context = this.TransformModule(value.Context);
			this.TransformCustomAttributeCollection(value.Attributes);
			return value;
		}

		public virtual IAssemblyReference TransformAssemblyReference(IAssemblyReference value)
		{
			value.Context = this.TransformModule(value.Context);
			return value;
		}

		public virtual IModule TransformModule(IModule value)
		{
			this.TransformTypeDeclarationCollection(value.Types);
			this.TransformAssemblyReferenceCollection(value.AssemblyReferences);
			this.TransformModuleReferenceCollection(value.ModuleReferences);
			this.TransformUnmanagedResourceCollection(value.UnmanagedResources);
			value.Context = this.TransformModule(value.Context);
			this.TransformCustomAttributeCollection(value.Attributes);
			return value;
		}

		public virtual IModuleReference TransformModuleReference(IModuleReference value)
		{
			value.Context = this.TransformModule(value.Context);
			return value;
		}

		public virtual INamespace TransformNamespace(INamespace value)
		{
			this.TransformTypeDeclarationCollection(value.Types);
			return value;
		}

		public virtual ITypeDeclaration TransformTypeDeclaration(ITypeDeclaration value)
		{
			value.BaseType = this.TransformTypeReference(value.BaseType);
			this.TransformMethodDeclarationCollection(value.Methods);
			this.TransformFieldDeclarationCollection(value.Fields);
			this.TransformPropertyDeclarationCollection(value.Properties);
			this.TransformEventDeclarationCollection(value.Events);
			this.TransformTypeReferenceCollection(value.Interfaces);
			this.TransformTypeDeclarationCollection(value.NestedTypes);
			this.TransformTypeCollection(value.GenericArguments);
			this.TransformCustomAttributeCollection(value.Attributes);
			return value;
		}

		public virtual ITypeReference TransformTypeReference(ITypeReference value)
		{
			this.TransformTypeCollection(value.GenericArguments);
			return value;
		}

		public virtual IMethodDeclaration TransformMethodDeclaration(IMethodDeclaration value)
		{
			this.TransformMethodReferenceCollection(value.Overrides);
			value.Body = this.TransformMethodBodyObject(value.Body);
			this.TransformCustomAttributeCollection(value.Attributes);
			this.TransformTypeCollection(value.GenericArguments);
			value.ReturnType = this.TransformMethodReturnType(value.ReturnType);
			this.TransformParameterDeclarationCollection(value.Parameters);
			return value;
		}

		public virtual IMethodReference TransformMethodReference(IMethodReference value)
		{
			this.TransformTypeCollection(value.GenericArguments);
			return value;
		}

		public virtual IFieldDeclaration TransformFieldDeclaration(IFieldDeclaration value)
		{
			value.Initializer = this.TransformExpression(value.Initializer);
			value.FieldType = this.TransformType(value.FieldType);
			value.GenericField = this.TransformFieldReference(value.GenericField);
			this.TransformCustomAttributeCollection(value.Attributes);
			return value;
		}

		public virtual IFieldReference TransformFieldReference(IFieldReference value)
		{
			return value;
		}

		public virtual IPropertyDeclaration TransformPropertyDeclaration(IPropertyDeclaration value)
		{
			value.SetMethod = this.TransformMethodReference(value.SetMethod);
			value.GetMethod = this.TransformMethodReference(value.GetMethod);
			value.Initializer = this.TransformExpression(value.Initializer);
			value.PropertyType = this.TransformType(value.PropertyType);
			this.TransformParameterDeclarationCollection(value.Parameters);
			value.GenericProperty = this.TransformPropertyReference(value.GenericProperty);
			this.TransformCustomAttributeCollection(value.Attributes);
			return value;
		}

		public virtual IPropertyReference TransformPropertyReference(IPropertyReference value)
		{
			return value;
		}

		public virtual IEventDeclaration TransformEventDeclaration(IEventDeclaration value)
		{
			value.AddMethod = this.TransformMethodReference(value.AddMethod);
			value.RemoveMethod = this.TransformMethodReference(value.RemoveMethod);
			value.InvokeMethod = this.TransformMethodReference(value.InvokeMethod);
			this.TransformCustomAttributeCollection(value.Attributes);
			value.EventType = this.TransformTypeReference(value.EventType);
			value.GenericEvent = this.TransformEventReference(value.GenericEvent);
			return value;
		}

		public virtual IEventReference TransformEventReference(IEventReference value)
		{
			return value;
		}

		public virtual IParameterDeclaration TransformParameterDeclaration(IParameterDeclaration value)
		{
			value.ParameterType = this.TransformType(value.ParameterType);
			this.TransformCustomAttributeCollection(value.Attributes);
			return value;
		}

		public virtual IMethodReturnType TransformMethodReturnType(IMethodReturnType value)
		{
			value.Type = this.TransformType(value.Type);
			this.TransformCustomAttributeCollection(value.Attributes);
			return value;
		}

		public virtual IMethodBody TransformMethodBody(IMethodBody value)
		{
			this.TransformVariableDeclarationCollection(value.LocalVariables);
			this.TransformExceptionHandlerCollection(value.ExceptionHandlers);
			this.TransformInstructionCollection(value.Instructions);
			return value;
		}

		public virtual ICustomAttribute TransformCustomAttribute(ICustomAttribute value)
		{
			value.Constructor = this.TransformMethodReference(value.Constructor);
			this.TransformExpressionCollection(value.Arguments);
			return value;
		}

		public virtual IVariableDeclaration TransformVariableDeclaration(IVariableDeclaration value)
		{
			value.VariableType = this.TransformType(value.VariableType);
			return value;
		}

		public virtual IVariableReference TransformVariableReference(IVariableReference value)
		{
			return value;
		}

		public virtual ICatchClause TransformCatchClause(ICatchClause value)
		{
			value.Variable = this.TransformVariableDeclaration(value.Variable);
			value.Condition = this.TransformExpression(value.Condition);
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			return value;
		}

		public virtual IConditionCase TransformConditionCase(IConditionCase value)
		{
			value.Condition = this.TransformExpression(value.Condition);
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			return value;
		}

		public virtual IDefaultCase TransformDefaultCase(IDefaultCase value)
		{
			value.Body = (IBlockStatement)this.TransformStatement(value.Body);
			return value;
		}

		public virtual IArrayDimension TransformArrayDimension(IArrayDimension value)
		{
			return value;
		}

		public virtual IExceptionHandler TransformExceptionHandler(IExceptionHandler value)
		{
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
			value.Variable = this.TransformVariableDeclaration(value.Variable);
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IWhereClause TransformWhereClause(IWhereClause value)
		{
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual ILetClause TransformLetClause(ILetClause value)
		{
			value.Variable = this.TransformVariableDeclaration(value.Variable);
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IJoinClause TransformJoinClause(IJoinClause value)
		{
			value.Variable = this.TransformVariableDeclaration(value.Variable);
			value.In = this.TransformExpression(value.In);
			value.On = this.TransformExpression(value.On);
			value.Equality = this.TransformExpression(value.Equality);
			value.Into = this.TransformVariableDeclaration(value.Into);
			return value;
		}

		public virtual IOrderClause TransformOrderClause(IOrderClause value)
		{
			this.TransformExpressionAndDirectionCollection(value.ExpressionAndDirections);
			return value;
		}

		public virtual ISelectOperation TransformSelectOperation(ISelectOperation value)
		{
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IGroupOperation TransformGroupOperation(IGroupOperation value)
		{
			value.Item = this.TransformExpression(value.Item);
			value.Key = this.TransformExpression(value.Key);
			return value;
		}

		public virtual IQueryBody TransformQueryBody(IQueryBody value)
		{
			this.TransformQueryClauseCollection(value.Clauses);
			value.Operation = this.TransformQueryOperation(value.Operation);
			value.Continuation = this.TransformQueryContinuation(value.Continuation);
			return value;
		}

		public virtual IQueryContinuation TransformQueryContinuation(IQueryContinuation value)
		{
			value.Variable = this.TransformVariableDeclaration(value.Variable);
			value.Body = this.TransformQueryBody(value.Body);
			return value;
		}

		public virtual IGenericParameter TransformGenericParameter(IGenericParameter value)
		{
			this.TransformTypeCollection(value.Constraints);
			this.TransformCustomAttributeCollection(value.Attributes);
			return value;
		}

		public virtual IGenericArgument TransformGenericArgument(IGenericArgument value)
		{
			return value;
		}

		public virtual IFunctionPointer TransformFunctionPointer(IFunctionPointer value)
		{
			value.ReturnType = this.TransformMethodReturnType(value.ReturnType);
			this.TransformParameterDeclarationCollection(value.Parameters);
			return value;
		}

		public virtual IExpressionAndDirection TransformExpressionAndDirection(IExpressionAndDirection value)
		{
			value.Expression = this.TransformExpression(value.Expression);
			return value;
		}

		public virtual IArrayDimensionCollection TransformArrayDimensionCollection(IArrayDimensionCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformArrayDimension(value[i]);
			}
			return value;
		}

		public virtual IAssemblyCollection TransformAssemblyCollection(IAssemblyCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformAssembly(value[i]);
			}
			return value;
		}

		public virtual IAssemblyLocationCollection TransformAssemblyLocationCollection(IAssemblyLocationCollection value)
		{
			return value;
		}

		public virtual IAssemblyReferenceCollection TransformAssemblyReferenceCollection(IAssemblyReferenceCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformAssemblyReference(value[i]);
			}
			return value;
		}

		public virtual ICatchClauseCollection TransformCatchClauseCollection(ICatchClauseCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformCatchClause(value[i]);
			}
			return value;
		}

		public virtual ICustomAttributeCollection TransformCustomAttributeCollection(ICustomAttributeCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformCustomAttribute(value[i]);
			}
			return value;
		}

		public virtual IEventDeclarationCollection TransformEventDeclarationCollection(IEventDeclarationCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformEventDeclaration(value[i]);
			}
			return value;
		}

		public virtual IExceptionHandlerCollection TransformExceptionHandlerCollection(IExceptionHandlerCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformExceptionHandler(value[i]);
			}
			return value;
		}

		public virtual IExpressionAndDirectionCollection TransformExpressionAndDirectionCollection(IExpressionAndDirectionCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformExpressionAndDirection(value[i]);
			}
			return value;
		}

		public virtual IExpressionCollection TransformExpressionCollection(IExpressionCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformExpression(value[i]);
			}
			return value;
		}

		public virtual IFieldDeclarationCollection TransformFieldDeclarationCollection(IFieldDeclarationCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformFieldDeclaration(value[i]);
			}
			return value;
		}

		public virtual IInstructionCollection TransformInstructionCollection(IInstructionCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformInstruction(value[i]);
			}
			return value;
		}

		public virtual IMethodDeclarationCollection TransformMethodDeclarationCollection(IMethodDeclarationCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformMethodDeclaration(value[i]);
			}
			return value;
		}

		public virtual IMethodReferenceCollection TransformMethodReferenceCollection(IMethodReferenceCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformMethodReference(value[i]);
			}
			return value;
		}

		public virtual IModuleCollection TransformModuleCollection(IModuleCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformModule(value[i]);
			}
			return value;
		}

		public virtual IModuleReferenceCollection TransformModuleReferenceCollection(IModuleReferenceCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformModuleReference(value[i]);
			}
			return value;
		}

		public virtual INamespaceCollection TransformNamespaceCollection(INamespaceCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformNamespace(value[i]);
			}
			return value;
		}

		public virtual IParameterDeclarationCollection TransformParameterDeclarationCollection(IParameterDeclarationCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformParameterDeclaration(value[i]);
			}
			return value;
		}

		public virtual IPropertyDeclarationCollection TransformPropertyDeclarationCollection(IPropertyDeclarationCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformPropertyDeclaration(value[i]);
			}
			return value;
		}

		public virtual IQueryClauseCollection TransformQueryClauseCollection(IQueryClauseCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformQueryClause(value[i]);
			}
			return value;
		}

		public virtual IResourceCollection TransformResourceCollection(IResourceCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformResource(value[i]);
			}
			return value;
		}

		public virtual IStatementCollection TransformStatementCollection(IStatementCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformStatement(value[i]);
			}
			return value;
		}

		public virtual IStringCollection TransformStringCollection(IStringCollection value)
		{
			return value;
		}

		public virtual ISwitchCaseCollection TransformSwitchCaseCollection(ISwitchCaseCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformSwitchCase(value[i]);
			}
			return value;
		}

		public virtual ITypeCollection TransformTypeCollection(ITypeCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformType(value[i]);
			}
			return value;
		}

		public virtual ITypeDeclarationCollection TransformTypeDeclarationCollection(ITypeDeclarationCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformTypeDeclaration(value[i]);
			}
			return value;
		}

		public virtual ITypeReferenceCollection TransformTypeReferenceCollection(ITypeReferenceCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformTypeReference(value[i]);
			}
			return value;
		}

		public virtual IUnmanagedResourceCollection TransformUnmanagedResourceCollection(IUnmanagedResourceCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformUnmanagedResource(value[i]);
			}
			return value;
		}

		public virtual IVariableDeclarationCollection TransformVariableDeclarationCollection(IVariableDeclarationCollection value)
		{
			if (value == null) return null;
			for (int i = 0; i < value.Count; i++)
			{
				value[i] = this.TransformVariableDeclaration(value[i]);
			}
			return value;
		}
	}
}
