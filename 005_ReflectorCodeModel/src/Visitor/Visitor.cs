// The code model's walkers: Visitor visits every node of an assembly, a type, a method
// or a statement tree, Transformer rebuilds it, node by node; the decompiler's optimizer
// passes, the language writers and Cloner override the hooks they need.
using System;
using System.Collections;

using Reflector.CodeModel;

namespace Reflector.CodeModel.Visitor
{
	/// <summary>
	/// Walks a code model tree: each hook visits the children of its node.
	/// </summary>
	public class Visitor
	{
		public virtual void VisitExpression(IExpression value)
		{
			if (value == null) return;
			if (value is IAddressDereferenceExpression) { this.VisitAddressDereferenceExpression((IAddressDereferenceExpression)value); return; }
			if (value is IAddressOfExpression) { this.VisitAddressOfExpression((IAddressOfExpression)value); return; }
			if (value is IAddressOutExpression) { this.VisitAddressOutExpression((IAddressOutExpression)value); return; }
			if (value is IAddressReferenceExpression) { this.VisitAddressReferenceExpression((IAddressReferenceExpression)value); return; }
			if (value is IAnonymousMethodExpression) { this.VisitAnonymousMethodExpression((IAnonymousMethodExpression)value); return; }
			if (value is IArgumentListExpression) { this.VisitArgumentListExpression((IArgumentListExpression)value); return; }
			if (value is IArgumentReferenceExpression) { this.VisitArgumentReferenceExpression((IArgumentReferenceExpression)value); return; }
			if (value is IArrayCreateExpression) { this.VisitArrayCreateExpression((IArrayCreateExpression)value); return; }
			if (value is IArrayIndexerExpression) { this.VisitArrayIndexerExpression((IArrayIndexerExpression)value); return; }
			if (value is IAssignExpression) { this.VisitAssignExpression((IAssignExpression)value); return; }
			if (value is IBaseReferenceExpression) { this.VisitBaseReferenceExpression((IBaseReferenceExpression)value); return; }
			if (value is IBinaryExpression) { this.VisitBinaryExpression((IBinaryExpression)value); return; }
			if (value is IBlockExpression) { this.VisitBlockExpression((IBlockExpression)value); return; }
			if (value is ICanCastExpression) { this.VisitCanCastExpression((ICanCastExpression)value); return; }
			if (value is ICastExpression) { this.VisitCastExpression((ICastExpression)value); return; }
			if (value is IConditionExpression) { this.VisitConditionExpression((IConditionExpression)value); return; }
			if (value is IDelegateCreateExpression) { this.VisitDelegateCreateExpression((IDelegateCreateExpression)value); return; }
			if (value is IDelegateInvokeExpression) { this.VisitDelegateInvokeExpression((IDelegateInvokeExpression)value); return; }
			if (value is IDynamicBinaryExpression) { this.VisitDynamicBinaryExpression((IDynamicBinaryExpression)value); return; }
			if (value is IDynamicMethodReferenceExpression) { this.VisitDynamicMethodReferenceExpression((IDynamicMethodReferenceExpression)value); return; }
			if (value is IDynamicPropertyIndexerExpression) { this.VisitDynamicPropertyIndexerExpression((IDynamicPropertyIndexerExpression)value); return; }
			if (value is IDynamicPropertyReferenceExpression) { this.VisitDynamicPropertyReferenceExpression((IDynamicPropertyReferenceExpression)value); return; }
			if (value is IDynamicUnaryExpression) { this.VisitDynamicUnaryExpression((IDynamicUnaryExpression)value); return; }
			if (value is IEventReferenceExpression) { this.VisitEventReferenceExpression((IEventReferenceExpression)value); return; }
			if (value is IFieldOfExpression) { this.VisitFieldOfExpression((IFieldOfExpression)value); return; }
			if (value is IFieldReferenceExpression) { this.VisitFieldReferenceExpression((IFieldReferenceExpression)value); return; }
			if (value is IGenericDefaultExpression) { this.VisitGenericDefaultExpression((IGenericDefaultExpression)value); return; }
			if (value is ILambdaExpression) { this.VisitLambdaExpression((ILambdaExpression)value); return; }
			if (value is ILiteralExpression) { this.VisitLiteralExpression((ILiteralExpression)value); return; }
			if (value is IMemberInitializerExpression) { this.VisitMemberInitializerExpression((IMemberInitializerExpression)value); return; }
			if (value is IMethodInvokeExpression) { this.VisitMethodInvokeExpression((IMethodInvokeExpression)value); return; }
			if (value is IMethodOfExpression) { this.VisitMethodOfExpression((IMethodOfExpression)value); return; }
			if (value is IMethodReferenceExpression) { this.VisitMethodReferenceExpression((IMethodReferenceExpression)value); return; }
			if (value is INullCoalescingExpression) { this.VisitNullCoalescingExpression((INullCoalescingExpression)value); return; }
			if (value is IObjectCreateExpression) { this.VisitObjectCreateExpression((IObjectCreateExpression)value); return; }
			if (value is IPropertyIndexerExpression) { this.VisitPropertyIndexerExpression((IPropertyIndexerExpression)value); return; }
			if (value is IPropertyReferenceExpression) { this.VisitPropertyReferenceExpression((IPropertyReferenceExpression)value); return; }
			if (value is IQueryExpression) { this.VisitQueryExpression((IQueryExpression)value); return; }
			if (value is ISizeOfExpression) { this.VisitSizeOfExpression((ISizeOfExpression)value); return; }
			if (value is ISnippetExpression) { this.VisitSnippetExpression((ISnippetExpression)value); return; }
			if (value is IStackAllocateExpression) { this.VisitStackAllocateExpression((IStackAllocateExpression)value); return; }
			if (value is IThisReferenceExpression) { this.VisitThisReferenceExpression((IThisReferenceExpression)value); return; }
			if (value is ITryCastExpression) { this.VisitTryCastExpression((ITryCastExpression)value); return; }
			if (value is ITypeOfExpression) { this.VisitTypeOfExpression((ITypeOfExpression)value); return; }
			if (value is ITypeOfTypedReferenceExpression) { this.VisitTypeOfTypedReferenceExpression((ITypeOfTypedReferenceExpression)value); return; }
			if (value is ITypeReferenceExpression) { this.VisitTypeReferenceExpression((ITypeReferenceExpression)value); return; }
			if (value is ITypedReferenceCreateExpression) { this.VisitTypedReferenceCreateExpression((ITypedReferenceCreateExpression)value); return; }
			if (value is IUnaryExpression) { this.VisitUnaryExpression((IUnaryExpression)value); return; }
			if (value is IValueOfTypedReferenceExpression) { this.VisitValueOfTypedReferenceExpression((IValueOfTypedReferenceExpression)value); return; }
			if (value is IVariableDeclarationExpression) { this.VisitVariableDeclarationExpression((IVariableDeclarationExpression)value); return; }
			if (value is IVariableReferenceExpression) { this.VisitVariableReferenceExpression((IVariableReferenceExpression)value); return; }
		}

		public virtual void VisitStatement(IStatement value)
		{
			if (value == null) return;
			if (value is IAttachEventStatement) { this.VisitAttachEventStatement((IAttachEventStatement)value); return; }
			if (value is IBlockStatement) { this.VisitBlockStatement((IBlockStatement)value); return; }
			if (value is IBreakStatement) { this.VisitBreakStatement((IBreakStatement)value); return; }
			if (value is ICommentStatement) { this.VisitCommentStatement((ICommentStatement)value); return; }
			if (value is IConditionStatement) { this.VisitConditionStatement((IConditionStatement)value); return; }
			if (value is IContinueStatement) { this.VisitContinueStatement((IContinueStatement)value); return; }
			if (value is IDebugBreakStatement) { this.VisitDebugBreakStatement((IDebugBreakStatement)value); return; }
			if (value is IDoStatement) { this.VisitDoStatement((IDoStatement)value); return; }
			if (value is IExpressionStatement) { this.VisitExpressionStatement((IExpressionStatement)value); return; }
			if (value is IFixedStatement) { this.VisitFixedStatement((IFixedStatement)value); return; }
			if (value is IForEachStatement) { this.VisitForEachStatement((IForEachStatement)value); return; }
			if (value is IForStatement) { this.VisitForStatement((IForStatement)value); return; }
			if (value is IGotoStatement) { this.VisitGotoStatement((IGotoStatement)value); return; }
			if (value is ILabeledStatement) { this.VisitLabeledStatement((ILabeledStatement)value); return; }
			if (value is ILockStatement) { this.VisitLockStatement((ILockStatement)value); return; }
			if (value is IMemoryCopyStatement) { this.VisitMemoryCopyStatement((IMemoryCopyStatement)value); return; }
			if (value is IMemoryInitializeStatement) { this.VisitMemoryInitializeStatement((IMemoryInitializeStatement)value); return; }
			if (value is IMethodReturnStatement) { this.VisitMethodReturnStatement((IMethodReturnStatement)value); return; }
			if (value is IMethodYieldBreakStatement) { this.VisitMethodYieldBreakStatement((IMethodYieldBreakStatement)value); return; }
			if (value is IMethodYieldReturnStatement) { this.VisitMethodYieldReturnStatement((IMethodYieldReturnStatement)value); return; }
			if (value is IRemoveEventStatement) { this.VisitRemoveEventStatement((IRemoveEventStatement)value); return; }
			if (value is ISwitchStatement) { this.VisitSwitchStatement((ISwitchStatement)value); return; }
			if (value is IThrowExceptionStatement) { this.VisitThrowExceptionStatement((IThrowExceptionStatement)value); return; }
			if (value is ITryCatchFinallyStatement) { this.VisitTryCatchFinallyStatement((ITryCatchFinallyStatement)value); return; }
			if (value is IUsingStatement) { this.VisitUsingStatement((IUsingStatement)value); return; }
			if (value is IWhileStatement) { this.VisitWhileStatement((IWhileStatement)value); return; }
		}

		public virtual void VisitType(IType value)
		{
			if (value == null) return;
			if (value is ITypeReference) { this.VisitTypeReference((ITypeReference)value); return; }
			if (value is IArrayType) { this.VisitArrayType((IArrayType)value); return; }
			if (value is IPointerType) { this.VisitPointerType((IPointerType)value); return; }
			if (value is IReferenceType) { this.VisitReferenceType((IReferenceType)value); return; }
			if (value is IOptionalModifier) { this.VisitOptionalModifier((IOptionalModifier)value); return; }
			if (value is IRequiredModifier) { this.VisitRequiredModifier((IRequiredModifier)value); return; }
		}

		public virtual void VisitResource(IResource value)
		{
			if (value == null) return;
			if (value is IEmbeddedResource) { this.VisitEmbeddedResource((IEmbeddedResource)value); return; }
			if (value is IFileResource) { this.VisitFileResource((IFileResource)value); return; }
		}

		public virtual void VisitQueryClause(IQueryClause value)
		{
			if (value == null) return;
			if (value is IFromClause) { this.VisitFromClause((IFromClause)value); return; }
			if (value is ILetClause) { this.VisitLetClause((ILetClause)value); return; }
			if (value is IWhereClause) { this.VisitWhereClause((IWhereClause)value); return; }
			if (value is IJoinClause) { this.VisitJoinClause((IJoinClause)value); return; }
			if (value is IOrderClause) { this.VisitOrderClause((IOrderClause)value); return; }
		}

		public virtual void VisitQueryOperation(IQueryOperation value)
		{
			if (value == null) return;
			if (value is ISelectOperation) { this.VisitSelectOperation((ISelectOperation)value); return; }
			if (value is IGroupOperation) { this.VisitGroupOperation((IGroupOperation)value); return; }
		}

		public virtual void VisitSwitchCase(ISwitchCase value)
		{
			if (value == null) return;
			if (value is IConditionCase) { this.VisitConditionCase((IConditionCase)value); return; }
			if (value is IDefaultCase) { this.VisitDefaultCase((IDefaultCase)value); return; }
		}

		public virtual void VisitMethodBodyObject(object value)
		{
			if (value is IMethodBody) this.VisitMethodBody((IMethodBody)value);
			if (value is IBlockStatement) this.VisitStatement((IBlockStatement)value);
		}

		public virtual void VisitAddressDereferenceExpression(IAddressDereferenceExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitAddressOfExpression(IAddressOfExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitAddressOutExpression(IAddressOutExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitAddressReferenceExpression(IAddressReferenceExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitAnonymousMethodExpression(IAnonymousMethodExpression value)
		{
			if (value == null) return;
			this.VisitType(value.DelegateType);
			this.VisitParameterDeclarationCollection(value.Parameters);
			this.VisitMethodReturnType(value.ReturnType);
			this.VisitStatement(value.Body);
			this.VisitMethodDeclaration(value.CapturedMethodDeclaration);
		}

		public virtual void VisitArgumentListExpression(IArgumentListExpression value)
		{
		}

		public virtual void VisitArgumentReferenceExpression(IArgumentReferenceExpression value)
		{
		}

		public virtual void VisitArrayCreateExpression(IArrayCreateExpression value)
		{
			if (value == null) return;
			this.VisitType(value.Type);
			this.VisitExpressionCollection(value.Dimensions);
			this.VisitExpression(value.Initializer);
		}

		public virtual void VisitArrayIndexerExpression(IArrayIndexerExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Target);
			this.VisitExpressionCollection(value.Indices);
		}

		public virtual void VisitAssignExpression(IAssignExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Target);
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitBaseReferenceExpression(IBaseReferenceExpression value)
		{
		}

		public virtual void VisitBinaryExpression(IBinaryExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Right);
			this.VisitExpression(value.Left);
		}

		public virtual void VisitBlockExpression(IBlockExpression value)
		{
			if (value == null) return;
			this.VisitExpressionCollection(value.Expressions);
		}

		public virtual void VisitCanCastExpression(ICanCastExpression value)
		{
			if (value == null) return;
			this.VisitType(value.TargetType);
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitCastExpression(ICastExpression value)
		{
			if (value == null) return;
			this.VisitType(value.TargetType);
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitConditionExpression(IConditionExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Condition);
			this.VisitExpression(value.Then);
			this.VisitExpression(value.Else);
		}

		public virtual void VisitDelegateCreateExpression(IDelegateCreateExpression value)
		{
			if (value == null) return;
			this.VisitTypeReference(value.DelegateType);
			this.VisitExpression(value.Target);
			this.VisitMethodReference(value.Method);
		}

		public virtual void VisitDelegateInvokeExpression(IDelegateInvokeExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Target);
			this.VisitExpressionCollection(value.Arguments);
		}

		public virtual void VisitDynamicBinaryExpression(IDynamicBinaryExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Right);
			this.VisitExpression(value.Left);
		}

		public virtual void VisitDynamicMethodReferenceExpression(IDynamicMethodReferenceExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Target);
		}

		public virtual void VisitDynamicPropertyIndexerExpression(IDynamicPropertyIndexerExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Target);
			this.VisitExpressionCollection(value.Indices);
		}

		public virtual void VisitDynamicPropertyReferenceExpression(IDynamicPropertyReferenceExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Target);
		}

		public virtual void VisitDynamicUnaryExpression(IDynamicUnaryExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitEventReferenceExpression(IEventReferenceExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Target);
			this.VisitEventReference(value.Event);
		}

		public virtual void VisitFieldOfExpression(IFieldOfExpression value)
		{
			if (value == null) return;
			this.VisitFieldReference(value.Field);
			this.VisitTypeReference(value.Type);
		}

		public virtual void VisitFieldReferenceExpression(IFieldReferenceExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Target);
			this.VisitFieldReference(value.Field);
		}

		public virtual void VisitGenericDefaultExpression(IGenericDefaultExpression value)
		{
			if (value == null) return;
			this.VisitGenericArgument(value.GenericArgument);
		}

		public virtual void VisitLambdaExpression(ILambdaExpression value)
		{
			if (value == null) return;
			this.VisitVariableDeclarationCollection(value.Parameters);
			this.VisitExpression(value.Body);
			this.VisitMethodDeclaration(value.CapturedMethodDeclaration);
		}

		public virtual void VisitLiteralExpression(ILiteralExpression value)
		{
		}

		public virtual void VisitMemberInitializerExpression(IMemberInitializerExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Value);
		}

		public virtual void VisitMethodInvokeExpression(IMethodInvokeExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Method);
			this.VisitExpressionCollection(value.Arguments);
		}

		public virtual void VisitMethodOfExpression(IMethodOfExpression value)
		{
			if (value == null) return;
			this.VisitMethodReference(value.Method);
			this.VisitTypeReference(value.Type);
		}

		public virtual void VisitMethodReferenceExpression(IMethodReferenceExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Target);
			this.VisitMethodReference(value.Method);
		}

		public virtual void VisitNullCoalescingExpression(INullCoalescingExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Condition);
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitObjectCreateExpression(IObjectCreateExpression value)
		{
			if (value == null) return;
			this.VisitType(value.Type);
			this.VisitMethodReference(value.Constructor);
			this.VisitExpressionCollection(value.Arguments);
			this.VisitExpression(value.Initializer);
		}

		public virtual void VisitPropertyIndexerExpression(IPropertyIndexerExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Target);
			this.VisitExpressionCollection(value.Indices);
		}

		public virtual void VisitPropertyReferenceExpression(IPropertyReferenceExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Target);
			this.VisitPropertyReference(value.Property);
		}

		public virtual void VisitQueryExpression(IQueryExpression value)
		{
			if (value == null) return;
			this.VisitFromClause(value.From);
			this.VisitQueryBody(value.Body);
		}

		public virtual void VisitSizeOfExpression(ISizeOfExpression value)
		{
			if (value == null) return;
			this.VisitType(value.Type);
		}

		public virtual void VisitSnippetExpression(ISnippetExpression value)
		{
		}

		public virtual void VisitStackAllocateExpression(IStackAllocateExpression value)
		{
			if (value == null) return;
			this.VisitType(value.Type);
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitThisReferenceExpression(IThisReferenceExpression value)
		{
		}

		public virtual void VisitTryCastExpression(ITryCastExpression value)
		{
			if (value == null) return;
			this.VisitType(value.TargetType);
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitTypeOfExpression(ITypeOfExpression value)
		{
			if (value == null) return;
			this.VisitType(value.Type);
		}

		public virtual void VisitTypeOfTypedReferenceExpression(ITypeOfTypedReferenceExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitTypeReferenceExpression(ITypeReferenceExpression value)
		{
			if (value == null) return;
			this.VisitTypeReference(value.Type);
		}

		public virtual void VisitTypedReferenceCreateExpression(ITypedReferenceCreateExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitUnaryExpression(IUnaryExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitValueOfTypedReferenceExpression(IValueOfTypedReferenceExpression value)
		{
			if (value == null) return;
			this.VisitExpression(value.Expression);
			this.VisitType(value.TargetType);
		}

		public virtual void VisitVariableDeclarationExpression(IVariableDeclarationExpression value)
		{
			if (value == null) return;
			this.VisitVariableDeclaration(value.Variable);
		}

		public virtual void VisitVariableReferenceExpression(IVariableReferenceExpression value)
		{
			if (value == null) return;
			this.VisitVariableReference(value.Variable);
		}

		public virtual void VisitAttachEventStatement(IAttachEventStatement value)
		{
			if (value == null) return;
			this.VisitExpression(value.Event);
			this.VisitExpression(value.Listener);
		}

		public virtual void VisitBlockStatement(IBlockStatement value)
		{
			if (value == null) return;
			this.VisitStatementCollection(value.Statements);
		}

		public virtual void VisitBreakStatement(IBreakStatement value)
		{
		}

		public virtual void VisitCommentStatement(ICommentStatement value)
		{
		}

		public virtual void VisitConditionStatement(IConditionStatement value)
		{
			if (value == null) return;
			this.VisitExpression(value.Condition);
			this.VisitStatement(value.Then);
			this.VisitStatement(value.Else);
		}

		public virtual void VisitContinueStatement(IContinueStatement value)
		{
		}

		public virtual void VisitDebugBreakStatement(IDebugBreakStatement value)
		{
		}

		public virtual void VisitDoStatement(IDoStatement value)
		{
			if (value == null) return;
			this.VisitExpression(value.Condition);
			this.VisitStatement(value.Body);
		}

		public virtual void VisitExpressionStatement(IExpressionStatement value)
		{
			if (value == null) return;
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitFixedStatement(IFixedStatement value)
		{
			if (value == null) return;
			this.VisitVariableDeclaration(value.Variable);
			this.VisitExpression(value.Expression);
			this.VisitStatement(value.Body);
		}

		public virtual void VisitForEachStatement(IForEachStatement value)
		{
			if (value == null) return;
			this.VisitVariableDeclaration(value.Variable);
			this.VisitExpression(value.Expression);
			this.VisitStatement(value.Body);
		}

		public virtual void VisitForStatement(IForStatement value)
		{
			if (value == null) return;
			this.VisitStatement(value.Initializer);
			this.VisitExpression(value.Condition);
			this.VisitStatement(value.Increment);
			this.VisitStatement(value.Body);
		}

		public virtual void VisitGotoStatement(IGotoStatement value)
		{
		}

		public virtual void VisitLabeledStatement(ILabeledStatement value)
		{
			if (value == null) return;
			this.VisitStatement(value.Statement);
		}

		public virtual void VisitLockStatement(ILockStatement value)
		{
			if (value == null) return;
			this.VisitExpression(value.Expression);
			this.VisitStatement(value.Body);
		}

		public virtual void VisitMemoryCopyStatement(IMemoryCopyStatement value)
		{
			if (value == null) return;
			this.VisitExpression(value.Destination);
			this.VisitExpression(value.Source);
			this.VisitExpression(value.Length);
		}

		public virtual void VisitMemoryInitializeStatement(IMemoryInitializeStatement value)
		{
			if (value == null) return;
			this.VisitExpression(value.Offset);
			this.VisitExpression(value.Value);
			this.VisitExpression(value.Length);
		}

		public virtual void VisitMethodReturnStatement(IMethodReturnStatement value)
		{
			if (value == null) return;
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitMethodYieldBreakStatement(IMethodYieldBreakStatement value)
		{
		}

		public virtual void VisitMethodYieldReturnStatement(IMethodYieldReturnStatement value)
		{
			if (value == null) return;
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitRemoveEventStatement(IRemoveEventStatement value)
		{
			if (value == null) return;
			this.VisitExpression(value.Event);
			this.VisitExpression(value.Listener);
		}

		public virtual void VisitSwitchStatement(ISwitchStatement value)
		{
			if (value == null) return;
			this.VisitExpression(value.Expression);
			this.VisitSwitchCaseCollection(value.Cases);
		}

		public virtual void VisitThrowExceptionStatement(IThrowExceptionStatement value)
		{
			if (value == null) return;
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitTryCatchFinallyStatement(ITryCatchFinallyStatement value)
		{
			if (value == null) return;
			this.VisitStatement(value.Try);
			this.VisitCatchClauseCollection(value.CatchClauses);
			this.VisitStatement(value.Finally);
			this.VisitStatement(value.Fault);
		}

		public virtual void VisitUsingStatement(IUsingStatement value)
		{
			if (value == null) return;
			this.VisitExpression(value.Expression);
			this.VisitStatement(value.Body);
		}

		public virtual void VisitWhileStatement(IWhileStatement value)
		{
			if (value == null) return;
			this.VisitExpression(value.Condition);
			this.VisitStatement(value.Body);
		}

		public virtual void VisitArrayType(IArrayType value)
		{
			if (value == null) return;
			this.VisitType(value.ElementType);
			this.VisitArrayDimensionCollection(value.Dimensions);
		}

		public virtual void VisitPointerType(IPointerType value)
		{
			if (value == null) return;
			this.VisitType(value.ElementType);
		}

		public virtual void VisitReferenceType(IReferenceType value)
		{
			if (value == null) return;
			this.VisitType(value.ElementType);
		}

		public virtual void VisitOptionalModifier(IOptionalModifier value)
		{
			if (value == null) return;
			this.VisitTypeReference(value.Modifier);
			this.VisitType(value.ElementType);
		}

		public virtual void VisitRequiredModifier(IRequiredModifier value)
		{
			if (value == null) return;
			this.VisitTypeReference(value.Modifier);
			this.VisitType(value.ElementType);
		}

		public virtual void VisitEmbeddedResource(IEmbeddedResource value)
		{
		}

		public virtual void VisitFileResource(IFileResource value)
		{
		}

		public virtual void VisitAssembly(IAssembly value)
		{
			if (value == null) return;
			this.VisitModuleCollection(value.Modules);
			this.VisitResourceCollection(value.Resources);
			this.VisitModule(value.Context);
			this.VisitCustomAttributeCollection(value.Attributes);
		}

		public virtual void VisitAssemblyReference(IAssemblyReference value)
		{
			if (value == null) return;
			this.VisitModule(value.Context);
		}

		public virtual void VisitModule(IModule value)
		{
			if (value == null) return;
			this.VisitTypeDeclarationCollection(value.Types);
			this.VisitAssemblyReferenceCollection(value.AssemblyReferences);
			this.VisitModuleReferenceCollection(value.ModuleReferences);
			this.VisitUnmanagedResourceCollection(value.UnmanagedResources);
			this.VisitCustomAttributeCollection(value.Attributes);
			this.VisitModule(value.Context);
		}

		public virtual void VisitModuleReference(IModuleReference value)
		{
			if (value == null) return;
			this.VisitModule(value.Context);
		}

		public virtual void VisitNamespace(INamespace value)
		{
			if (value == null) return;
			this.VisitTypeDeclarationCollection(value.Types);
		}

		public virtual void VisitTypeDeclaration(ITypeDeclaration value)
		{
			if (value == null) return;
			this.VisitTypeReference(value.BaseType);
			this.VisitMethodDeclarationCollection(value.Methods);
			this.VisitFieldDeclarationCollection(value.Fields);
			this.VisitPropertyDeclarationCollection(value.Properties);
			this.VisitEventDeclarationCollection(value.Events);
			this.VisitTypeReferenceCollection(value.Interfaces);
			this.VisitTypeDeclarationCollection(value.NestedTypes);
			this.VisitTypeCollection(value.GenericArguments);
			this.VisitCustomAttributeCollection(value.Attributes);
		}

		public virtual void VisitTypeReference(ITypeReference value)
		{
			if (value == null) return;
			this.VisitTypeCollection(value.GenericArguments);
		}

		public virtual void VisitMethodDeclaration(IMethodDeclaration value)
		{
			if (value == null) return;
			this.VisitMethodReferenceCollection(value.Overrides);
			this.VisitMethodBodyObject(value.Body);
			this.VisitMethodReturnType(value.ReturnType);
			this.VisitParameterDeclarationCollection(value.Parameters);
			this.VisitTypeCollection(value.GenericArguments);
			this.VisitCustomAttributeCollection(value.Attributes);
		}

		public virtual void VisitMethodReference(IMethodReference value)
		{
			if (value == null) return;
			this.VisitTypeCollection(value.GenericArguments);
		}

		public virtual void VisitFieldDeclaration(IFieldDeclaration value)
		{
			if (value == null) return;
			this.VisitExpression(value.Initializer);
			this.VisitCustomAttributeCollection(value.Attributes);
			this.VisitType(value.FieldType);
			this.VisitFieldReference(value.GenericField);
		}

		public virtual void VisitFieldReference(IFieldReference value)
		{
		}

		public virtual void VisitPropertyDeclaration(IPropertyDeclaration value)
		{
			if (value == null) return;
			this.VisitMethodReference(value.SetMethod);
			this.VisitMethodReference(value.GetMethod);
			this.VisitExpression(value.Initializer);
			this.VisitType(value.PropertyType);
			this.VisitParameterDeclarationCollection(value.Parameters);
			this.VisitPropertyReference(value.GenericProperty);
			this.VisitCustomAttributeCollection(value.Attributes);
		}

		public virtual void VisitPropertyReference(IPropertyReference value)
		{
		}

		public virtual void VisitEventDeclaration(IEventDeclaration value)
		{
			if (value == null) return;
			this.VisitMethodReference(value.AddMethod);
			this.VisitMethodReference(value.RemoveMethod);
			this.VisitMethodReference(value.InvokeMethod);
			this.VisitTypeReference(value.EventType);
			this.VisitEventReference(value.GenericEvent);
			this.VisitCustomAttributeCollection(value.Attributes);
		}

		public virtual void VisitEventReference(IEventReference value)
		{
		}

		public virtual void VisitParameterDeclaration(IParameterDeclaration value)
		{
			if (value == null) return;
			this.VisitType(value.ParameterType);
			this.VisitCustomAttributeCollection(value.Attributes);
		}

		public virtual void VisitMethodReturnType(IMethodReturnType value)
		{
			if (value == null) return;
			this.VisitType(value.Type);
			this.VisitCustomAttributeCollection(value.Attributes);
		}

		public virtual void VisitMethodBody(IMethodBody value)
		{
			if (value == null) return;
			this.VisitVariableDeclarationCollection(value.LocalVariables);
			this.VisitExceptionHandlerCollection(value.ExceptionHandlers);
			this.VisitInstructionCollection(value.Instructions);
		}

		public virtual void VisitCustomAttribute(ICustomAttribute value)
		{
			if (value == null) return;
			this.VisitMethodReference(value.Constructor);
			this.VisitExpressionCollection(value.Arguments);
		}

		public virtual void VisitVariableDeclaration(IVariableDeclaration value)
		{
			if (value == null) return;
			this.VisitType(value.VariableType);
		}

		public virtual void VisitVariableReference(IVariableReference value)
		{
		}

		public virtual void VisitCatchClause(ICatchClause value)
		{
			if (value == null) return;
			this.VisitVariableDeclaration(value.Variable);
			this.VisitExpression(value.Condition);
			this.VisitStatement(value.Body);
		}

		public virtual void VisitConditionCase(IConditionCase value)
		{
			if (value == null) return;
			this.VisitExpression(value.Condition);
			this.VisitStatement(value.Body);
		}

		public virtual void VisitDefaultCase(IDefaultCase value)
		{
			if (value == null) return;
			this.VisitStatement(value.Body);
		}

		public virtual void VisitArrayDimension(IArrayDimension value)
		{
		}

		public virtual void VisitExceptionHandler(IExceptionHandler value)
		{
			if (value == null) return;
			this.VisitType(value.CatchType);
		}

		public virtual void VisitInstruction(IInstruction value)
		{
		}

		public virtual void VisitUnmanagedResource(IUnmanagedResource value)
		{
		}

		public virtual void VisitFromClause(IFromClause value)
		{
			if (value == null) return;
			this.VisitVariableDeclaration(value.Variable);
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitWhereClause(IWhereClause value)
		{
			if (value == null) return;
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitLetClause(ILetClause value)
		{
			if (value == null) return;
			this.VisitVariableDeclaration(value.Variable);
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitJoinClause(IJoinClause value)
		{
			if (value == null) return;
			this.VisitVariableDeclaration(value.Variable);
			this.VisitExpression(value.In);
			this.VisitExpression(value.On);
			this.VisitExpression(value.Equality);
			this.VisitVariableDeclaration(value.Into);
		}

		public virtual void VisitOrderClause(IOrderClause value)
		{
			if (value == null) return;
			this.VisitExpressionAndDirectionCollection(value.ExpressionAndDirections);
		}

		public virtual void VisitSelectOperation(ISelectOperation value)
		{
			if (value == null) return;
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitGroupOperation(IGroupOperation value)
		{
			if (value == null) return;
			this.VisitExpression(value.Item);
			this.VisitExpression(value.Key);
		}

		public virtual void VisitQueryBody(IQueryBody value)
		{
			if (value == null) return;
			this.VisitQueryClauseCollection(value.Clauses);
			this.VisitQueryOperation(value.Operation);
			this.VisitQueryContinuation(value.Continuation);
		}

		public virtual void VisitQueryContinuation(IQueryContinuation value)
		{
			if (value == null) return;
			this.VisitVariableDeclaration(value.Variable);
			this.VisitQueryBody(value.Body);
		}

		public virtual void VisitGenericParameter(IGenericParameter value)
		{
			if (value == null) return;
			this.VisitTypeCollection(value.Constraints);
			this.VisitCustomAttributeCollection(value.Attributes);
		}

		public virtual void VisitGenericArgument(IGenericArgument value)
		{
		}

		public virtual void VisitFunctionPointer(IFunctionPointer value)
		{
			if (value == null) return;
			this.VisitMethodReturnType(value.ReturnType);
			this.VisitParameterDeclarationCollection(value.Parameters);
		}

		public virtual void VisitExpressionAndDirection(IExpressionAndDirection value)
		{
			if (value == null) return;
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitArrayDimensionCollection(IArrayDimensionCollection value)
		{
			if (value == null) return;
			foreach (IArrayDimension item in value)
			{
				this.VisitArrayDimension(item);
			}
		}

		public virtual void VisitAssemblyCollection(IAssemblyCollection value)
		{
			if (value == null) return;
			foreach (IAssembly item in value)
			{
				this.VisitAssembly(item);
			}
		}

		public virtual void VisitAssemblyLocationCollection(IAssemblyLocationCollection value)
		{
		}

		public virtual void VisitAssemblyReferenceCollection(IAssemblyReferenceCollection value)
		{
			if (value == null) return;
			foreach (IAssemblyReference item in value)
			{
				this.VisitAssemblyReference(item);
			}
		}

		public virtual void VisitCatchClauseCollection(ICatchClauseCollection value)
		{
			if (value == null) return;
			foreach (ICatchClause item in value)
			{
				this.VisitCatchClause(item);
			}
		}

		public virtual void VisitCustomAttributeCollection(ICustomAttributeCollection value)
		{
			if (value == null) return;
			foreach (ICustomAttribute item in value)
			{
				this.VisitCustomAttribute(item);
			}
		}

		public virtual void VisitEventDeclarationCollection(IEventDeclarationCollection value)
		{
			if (value == null) return;
			foreach (IEventDeclaration item in value)
			{
				this.VisitEventDeclaration(item);
			}
		}

		public virtual void VisitExceptionHandlerCollection(IExceptionHandlerCollection value)
		{
			if (value == null) return;
			foreach (IExceptionHandler item in value)
			{
				this.VisitExceptionHandler(item);
			}
		}

		public virtual void VisitExpressionAndDirectionCollection(IExpressionAndDirectionCollection value)
		{
			if (value == null) return;
			foreach (IExpressionAndDirection item in value)
			{
				this.VisitExpressionAndDirection(item);
			}
		}

		public virtual void VisitExpressionCollection(IExpressionCollection value)
		{
			if (value == null) return;
			foreach (IExpression item in value)
			{
				this.VisitExpression(item);
			}
		}

		public virtual void VisitFieldDeclarationCollection(IFieldDeclarationCollection value)
		{
			if (value == null) return;
			foreach (IFieldDeclaration item in value)
			{
				this.VisitFieldDeclaration(item);
			}
		}

		public virtual void VisitInstructionCollection(IInstructionCollection value)
		{
			if (value == null) return;
			foreach (IInstruction item in value)
			{
				this.VisitInstruction(item);
			}
		}

		public virtual void VisitMethodDeclarationCollection(IMethodDeclarationCollection value)
		{
			if (value == null) return;
			foreach (IMethodDeclaration item in value)
			{
				this.VisitMethodDeclaration(item);
			}
		}

		public virtual void VisitMethodReferenceCollection(IMethodReferenceCollection value)
		{
			if (value == null) return;
			foreach (IMethodReference item in value)
			{
				this.VisitMethodReference(item);
			}
		}

		public virtual void VisitModuleCollection(IModuleCollection value)
		{
			if (value == null) return;
			foreach (IModule item in value)
			{
				this.VisitModule(item);
			}
		}

		public virtual void VisitModuleReferenceCollection(IModuleReferenceCollection value)
		{
			if (value == null) return;
			foreach (IModuleReference item in value)
			{
				this.VisitModuleReference(item);
			}
		}

		public virtual void VisitNamespaceCollection(INamespaceCollection value)
		{
			if (value == null) return;
			foreach (INamespace item in value)
			{
				this.VisitNamespace(item);
			}
		}

		public virtual void VisitParameterDeclarationCollection(IParameterDeclarationCollection value)
		{
			if (value == null) return;
			foreach (IParameterDeclaration item in value)
			{
				this.VisitParameterDeclaration(item);
			}
		}

		public virtual void VisitPropertyDeclarationCollection(IPropertyDeclarationCollection value)
		{
			if (value == null) return;
			foreach (IPropertyDeclaration item in value)
			{
				this.VisitPropertyDeclaration(item);
			}
		}

		public virtual void VisitQueryClauseCollection(IQueryClauseCollection value)
		{
			if (value == null) return;
			foreach (IQueryClause item in value)
			{
				this.VisitQueryClause(item);
			}
		}

		public virtual void VisitResourceCollection(IResourceCollection value)
		{
			if (value == null) return;
			foreach (IResource item in value)
			{
				this.VisitResource(item);
			}
		}

		public virtual void VisitStatementCollection(IStatementCollection value)
		{
			if (value == null) return;
			foreach (IStatement item in value)
			{
				this.VisitStatement(item);
			}
		}

		public virtual void VisitStringCollection(IStringCollection value)
		{
		}

		public virtual void VisitSwitchCaseCollection(ISwitchCaseCollection value)
		{
			if (value == null) return;
			foreach (ISwitchCase item in value)
			{
				this.VisitSwitchCase(item);
			}
		}

		public virtual void VisitTypeCollection(ITypeCollection value)
		{
			if (value == null) return;
			foreach (IType item in value)
			{
				this.VisitType(item);
			}
		}

		public virtual void VisitTypeDeclarationCollection(ITypeDeclarationCollection value)
		{
			if (value == null) return;
			foreach (ITypeDeclaration item in value)
			{
				this.VisitTypeDeclaration(item);
			}
		}

		public virtual void VisitTypeReferenceCollection(ITypeReferenceCollection value)
		{
			if (value == null) return;
			foreach (ITypeReference item in value)
			{
				this.VisitTypeReference(item);
			}
		}

		public virtual void VisitUnmanagedResourceCollection(IUnmanagedResourceCollection value)
		{
			if (value == null) return;
			foreach (IUnmanagedResource item in value)
			{
				this.VisitUnmanagedResource(item);
			}
		}

		public virtual void VisitVariableDeclarationCollection(IVariableDeclarationCollection value)
		{
			if (value == null) return;
			foreach (IVariableDeclaration item in value)
			{
				this.VisitVariableDeclaration(item);
			}
		}
	}
}
