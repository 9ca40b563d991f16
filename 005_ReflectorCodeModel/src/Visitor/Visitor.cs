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
			if (value is IGroupOperation2) { this.VisitGroupOperation2((IGroupOperation2)value); return; }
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
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitAddressOfExpression(IAddressOfExpression value)
		{
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitAddressOutExpression(IAddressOutExpression value)
		{
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitAddressReferenceExpression(IAddressReferenceExpression value)
		{
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitAnonymousMethodExpression(IAnonymousMethodExpression value)
		{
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
			this.VisitType(value.Type);
			this.VisitExpressionCollection(value.Dimensions);
			this.VisitExpression(value.Initializer);
		}

		public virtual void VisitArrayIndexerExpression(IArrayIndexerExpression value)
		{
			this.VisitExpression(value.Target);
			this.VisitExpressionCollection(value.Indices);
		}

		public virtual void VisitAssignExpression(IAssignExpression value)
		{
			this.VisitExpression(value.Target);
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitBaseReferenceExpression(IBaseReferenceExpression value)
		{
		}

		public virtual void VisitBinaryExpression(IBinaryExpression value)
		{
			this.VisitExpression(value.Right);
			this.VisitExpression(value.Left);
		}

		public virtual void VisitBlockExpression(IBlockExpression value)
		{
			this.VisitExpressionCollection(value.Expressions);
		}

		public virtual void VisitCanCastExpression(ICanCastExpression value)
		{
			this.VisitType(value.TargetType);
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitCastExpression(ICastExpression value)
		{
			this.VisitType(value.TargetType);
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitConditionExpression(IConditionExpression value)
		{
			this.VisitExpression(value.Condition);
			this.VisitExpression(value.Then);
			this.VisitExpression(value.Else);
		}

		public virtual void VisitDelegateCreateExpression(IDelegateCreateExpression value)
		{
			this.VisitTypeReference(value.DelegateType);
			this.VisitExpression(value.Target);
			this.VisitMethodReference(value.Method);
		}

		public virtual void VisitDelegateInvokeExpression(IDelegateInvokeExpression value)
		{
			this.VisitExpression(value.Target);
			this.VisitExpressionCollection(value.Arguments);
		}

		public virtual void VisitDynamicBinaryExpression(IDynamicBinaryExpression value)
		{
			this.VisitExpression(value.Right);
			this.VisitExpression(value.Left);
		}

		public virtual void VisitDynamicMethodReferenceExpression(IDynamicMethodReferenceExpression value)
		{
			this.VisitExpression(value.Target);
		}

		public virtual void VisitDynamicPropertyIndexerExpression(IDynamicPropertyIndexerExpression value)
		{
			this.VisitExpression(value.Target);
			this.VisitExpressionCollection(value.Indices);
		}

		public virtual void VisitDynamicPropertyReferenceExpression(IDynamicPropertyReferenceExpression value)
		{
			this.VisitExpression(value.Target);
		}

		public virtual void VisitDynamicUnaryExpression(IDynamicUnaryExpression value)
		{
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitEventReferenceExpression(IEventReferenceExpression value)
		{
			this.VisitExpression(value.Target);
			this.VisitEventReference(value.Event);
		}

		public virtual void VisitFieldOfExpression(IFieldOfExpression value)
		{
			this.VisitFieldReference(value.Field);
			this.VisitTypeReference(value.Type);
		}

		public virtual void VisitFieldReferenceExpression(IFieldReferenceExpression value)
		{
			this.VisitExpression(value.Target);
			this.VisitFieldReference(value.Field);
		}

		public virtual void VisitGenericDefaultExpression(IGenericDefaultExpression value)
		{
			this.VisitGenericArgument(value.GenericArgument);
		}

		public virtual void VisitLambdaExpression(ILambdaExpression value)
		{
			this.VisitVariableDeclarationCollection(value.Parameters);
			this.VisitExpression(value.Body);
			this.VisitMethodDeclaration(value.CapturedMethodDeclaration);
		}

		public virtual void VisitLiteralExpression(ILiteralExpression value)
		{
		}

		public virtual void VisitMemberInitializerExpression(IMemberInitializerExpression value)
		{
			this.VisitExpression(value.Value);
		}

		public virtual void VisitMethodInvokeExpression(IMethodInvokeExpression value)
		{
			this.VisitExpression(value.Method);
			this.VisitExpressionCollection(value.Arguments);
		}

		public virtual void VisitMethodOfExpression(IMethodOfExpression value)
		{
			this.VisitMethodReference(value.Method);
			this.VisitTypeReference(value.Type);
		}

		public virtual void VisitMethodReferenceExpression(IMethodReferenceExpression value)
		{
			this.VisitExpression(value.Target);
			this.VisitMethodReference(value.Method);
		}

		public virtual void VisitNullCoalescingExpression(INullCoalescingExpression value)
		{
			this.VisitExpression(value.Condition);
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitObjectCreateExpression(IObjectCreateExpression value)
		{
			this.VisitType(value.Type);
			this.VisitMethodReference(value.Constructor);
			this.VisitExpressionCollection(value.Arguments);
			this.VisitExpression(value.Initializer);
		}

		public virtual void VisitPropertyIndexerExpression(IPropertyIndexerExpression value)
		{
			this.VisitExpression(value.Target);
			this.VisitExpressionCollection(value.Indices);
		}

		public virtual void VisitPropertyReferenceExpression(IPropertyReferenceExpression value)
		{
			this.VisitExpression(value.Target);
			this.VisitPropertyReference(value.Property);
		}

		public virtual void VisitQueryExpression(IQueryExpression value)
		{
			this.VisitFromClause(value.From);
			this.VisitQueryBody(value.Body);
		}

		public virtual void VisitSizeOfExpression(ISizeOfExpression value)
		{
			this.VisitType(value.Type);
		}

		public virtual void VisitSnippetExpression(ISnippetExpression value)
		{
		}

		public virtual void VisitStackAllocateExpression(IStackAllocateExpression value)
		{
			this.VisitType(value.Type);
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitThisReferenceExpression(IThisReferenceExpression value)
		{
		}

		public virtual void VisitTryCastExpression(ITryCastExpression value)
		{
			this.VisitType(value.TargetType);
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitTypeOfExpression(ITypeOfExpression value)
		{
			this.VisitType(value.Type);
		}

		public virtual void VisitTypeOfTypedReferenceExpression(ITypeOfTypedReferenceExpression value)
		{
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitTypeReferenceExpression(ITypeReferenceExpression value)
		{
			this.VisitTypeReference(value.Type);
		}

		public virtual void VisitTypedReferenceCreateExpression(ITypedReferenceCreateExpression value)
		{
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitUnaryExpression(IUnaryExpression value)
		{
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitValueOfTypedReferenceExpression(IValueOfTypedReferenceExpression value)
		{
			this.VisitExpression(value.Expression);
			this.VisitType(value.TargetType);
		}

		public virtual void VisitVariableDeclarationExpression(IVariableDeclarationExpression value)
		{
			this.VisitVariableDeclaration(value.Variable);
		}

		public virtual void VisitVariableReferenceExpression(IVariableReferenceExpression value)
		{
			this.VisitVariableReference(value.Variable);
		}

		public virtual void VisitAttachEventStatement(IAttachEventStatement value)
		{
			this.VisitExpression(value.Event);
			this.VisitExpression(value.Listener);
		}

		public virtual void VisitBlockStatement(IBlockStatement value)
		{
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
			this.VisitExpression(value.Condition);
			this.VisitStatement(value.Body);
		}

		public virtual void VisitExpressionStatement(IExpressionStatement value)
		{
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitFixedStatement(IFixedStatement value)
		{
			this.VisitVariableDeclaration(value.Variable);
			this.VisitExpression(value.Expression);
			this.VisitStatement(value.Body);
		}

		public virtual void VisitForEachStatement(IForEachStatement value)
		{
			this.VisitVariableDeclaration(value.Variable);
			this.VisitExpression(value.Expression);
			this.VisitStatement(value.Body);
		}

		public virtual void VisitForStatement(IForStatement value)
		{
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
			this.VisitStatement(value.Statement);
		}

		public virtual void VisitLockStatement(ILockStatement value)
		{
			this.VisitExpression(value.Expression);
			this.VisitStatement(value.Body);
		}

		public virtual void VisitMemoryCopyStatement(IMemoryCopyStatement value)
		{
			this.VisitExpression(value.Destination);
			this.VisitExpression(value.Source);
			this.VisitExpression(value.Length);
		}

		public virtual void VisitMemoryInitializeStatement(IMemoryInitializeStatement value)
		{
			this.VisitExpression(value.Offset);
			this.VisitExpression(value.Value);
			this.VisitExpression(value.Length);
		}

		public virtual void VisitMethodReturnStatement(IMethodReturnStatement value)
		{
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitMethodYieldBreakStatement(IMethodYieldBreakStatement value)
		{
		}

		public virtual void VisitMethodYieldReturnStatement(IMethodYieldReturnStatement value)
		{
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitRemoveEventStatement(IRemoveEventStatement value)
		{
			this.VisitExpression(value.Event);
			this.VisitExpression(value.Listener);
		}

		public virtual void VisitSwitchStatement(ISwitchStatement value)
		{
			this.VisitExpression(value.Expression);
			this.VisitSwitchCaseCollection(value.Cases);
		}

		public virtual void VisitThrowExceptionStatement(IThrowExceptionStatement value)
		{
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitTryCatchFinallyStatement(ITryCatchFinallyStatement value)
		{
			this.VisitStatement(value.Try);
			this.VisitCatchClauseCollection(value.CatchClauses);
			this.VisitStatement(value.Finally);
			this.VisitStatement(value.Fault);
		}

		public virtual void VisitUsingStatement(IUsingStatement value)
		{
			this.VisitExpression(value.Expression);
			this.VisitStatement(value.Body);
		}

		public virtual void VisitWhileStatement(IWhileStatement value)
		{
			this.VisitExpression(value.Condition);
			this.VisitStatement(value.Body);
		}

		public virtual void VisitArrayType(IArrayType value)
		{
			this.VisitType(value.ElementType);
			this.VisitArrayDimensionCollection(value.Dimensions);
		}

		public virtual void VisitPointerType(IPointerType value)
		{
			this.VisitType(value.ElementType);
		}

		public virtual void VisitReferenceType(IReferenceType value)
		{
			this.VisitType(value.ElementType);
		}

		public virtual void VisitOptionalModifier(IOptionalModifier value)
		{
			this.VisitTypeReference(value.Modifier);
			this.VisitType(value.ElementType);
		}

		public virtual void VisitRequiredModifier(IRequiredModifier value)
		{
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
			this.VisitModuleCollection(value.Modules);
			this.VisitResourceCollection(value.Resources);
			this.VisitModule(value.Context);
			this.VisitCustomAttributeCollection(value.Attributes);
		}

		public virtual void VisitAssemblyReference(IAssemblyReference value)
		{
			this.VisitModule(value.Context);
		}

		public virtual void VisitModule(IModule value)
		{
			this.VisitTypeDeclarationCollection(value.Types);
			this.VisitAssemblyReferenceCollection(value.AssemblyReferences);
			this.VisitModuleReferenceCollection(value.ModuleReferences);
			this.VisitUnmanagedResourceCollection(value.UnmanagedResources);
			this.VisitModule(value.Context);
			this.VisitCustomAttributeCollection(value.Attributes);
		}

		public virtual void VisitModuleReference(IModuleReference value)
		{
			this.VisitModule(value.Context);
		}

		public virtual void VisitNamespace(INamespace value)
		{
			this.VisitTypeDeclarationCollection(value.Types);
		}

		public virtual void VisitTypeDeclaration(ITypeDeclaration value)
		{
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
			this.VisitTypeCollection(value.GenericArguments);
		}

		public virtual void VisitMethodDeclaration(IMethodDeclaration value)
		{
			this.VisitMethodReferenceCollection(value.Overrides);
			this.VisitMethodBodyObject(value.Body);
			this.VisitCustomAttributeCollection(value.Attributes);
			this.VisitTypeCollection(value.GenericArguments);
			this.VisitMethodReturnType(value.ReturnType);
			this.VisitParameterDeclarationCollection(value.Parameters);
		}

		public virtual void VisitMethodReference(IMethodReference value)
		{
			this.VisitTypeCollection(value.GenericArguments);
		}

		public virtual void VisitFieldDeclaration(IFieldDeclaration value)
		{
			this.VisitExpression(value.Initializer);
			this.VisitType(value.FieldType);
			this.VisitFieldReference(value.GenericField);
			this.VisitCustomAttributeCollection(value.Attributes);
		}

		public virtual void VisitFieldReference(IFieldReference value)
		{
		}

		public virtual void VisitPropertyDeclaration(IPropertyDeclaration value)
		{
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
			this.VisitMethodReference(value.AddMethod);
			this.VisitMethodReference(value.RemoveMethod);
			this.VisitMethodReference(value.InvokeMethod);
			this.VisitCustomAttributeCollection(value.Attributes);
			this.VisitTypeReference(value.EventType);
			this.VisitEventReference(value.GenericEvent);
		}

		public virtual void VisitEventReference(IEventReference value)
		{
		}

		public virtual void VisitParameterDeclaration(IParameterDeclaration value)
		{
			this.VisitType(value.ParameterType);
			this.VisitCustomAttributeCollection(value.Attributes);
		}

		public virtual void VisitMethodReturnType(IMethodReturnType value)
		{
			this.VisitType(value.Type);
			this.VisitCustomAttributeCollection(value.Attributes);
		}

		public virtual void VisitMethodBody(IMethodBody value)
		{
			this.VisitVariableDeclarationCollection(value.LocalVariables);
			this.VisitExceptionHandlerCollection(value.ExceptionHandlers);
			this.VisitInstructionCollection(value.Instructions);
		}

		public virtual void VisitCustomAttribute(ICustomAttribute value)
		{
			this.VisitMethodReference(value.Constructor);
			this.VisitExpressionCollection(value.Arguments);
		}

		public virtual void VisitVariableDeclaration(IVariableDeclaration value)
		{
			this.VisitType(value.VariableType);
		}

		public virtual void VisitVariableReference(IVariableReference value)
		{
		}

		public virtual void VisitCatchClause(ICatchClause value)
		{
			this.VisitVariableDeclaration(value.Variable);
			this.VisitExpression(value.Condition);
			this.VisitStatement(value.Body);
		}

		public virtual void VisitConditionCase(IConditionCase value)
		{
			this.VisitExpression(value.Condition);
			this.VisitStatement(value.Body);
		}

		public virtual void VisitDefaultCase(IDefaultCase value)
		{
			this.VisitStatement(value.Body);
		}

		public virtual void VisitArrayDimension(IArrayDimension value)
		{
		}

		public virtual void VisitExceptionHandler(IExceptionHandler value)
		{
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
			this.VisitVariableDeclaration(value.Variable);
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitWhereClause(IWhereClause value)
		{
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitLetClause(ILetClause value)
		{
			this.VisitVariableDeclaration(value.Variable);
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitJoinClause(IJoinClause value)
		{
			this.VisitVariableDeclaration(value.Variable);
			this.VisitExpression(value.In);
			this.VisitExpression(value.On);
			this.VisitExpression(value.Equality);
			this.VisitVariableDeclaration(value.Into);
		}

		public virtual void VisitOrderClause(IOrderClause value)
		{
			this.VisitExpressionAndDirectionCollection(value.ExpressionAndDirections);
		}

		public virtual void VisitSelectOperation(ISelectOperation value)
		{
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitGroupOperation(IGroupOperation value)
		{
			this.VisitExpression(value.Item);
			this.VisitExpression(value.Key);
		}

		public virtual void VisitQueryBody(IQueryBody value)
		{
			this.VisitQueryClauseCollection(value.Clauses);
			this.VisitQueryOperation(value.Operation);
			this.VisitQueryContinuation(value.Continuation);
		}

		public virtual void VisitQueryContinuation(IQueryContinuation value)
		{
			this.VisitVariableDeclaration(value.Variable);
			this.VisitQueryBody(value.Body);
		}

		public virtual void VisitGenericParameter(IGenericParameter value)
		{
			this.VisitTypeCollection(value.Constraints);
			this.VisitCustomAttributeCollection(value.Attributes);
		}

		public virtual void VisitGenericArgument(IGenericArgument value)
		{
		}

		public virtual void VisitFunctionPointer(IFunctionPointer value)
		{
			this.VisitMethodReturnType(value.ReturnType);
			this.VisitParameterDeclarationCollection(value.Parameters);
		}

		public virtual void VisitExpressionAndDirection(IExpressionAndDirection value)
		{
			this.VisitExpression(value.Expression);
		}

		public virtual void VisitArrayDimensionCollection(IArrayDimensionCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitArrayDimension(value[i]);
			}
		}

		public virtual void VisitAssemblyCollection(IAssemblyCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitAssembly(value[i]);
			}
		}

		public virtual void VisitAssemblyLocationCollection(IAssemblyLocationCollection value)
		{
		}

		public virtual void VisitAssemblyReferenceCollection(IAssemblyReferenceCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitAssemblyReference(value[i]);
			}
		}

		public virtual void VisitCatchClauseCollection(ICatchClauseCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitCatchClause(value[i]);
			}
		}

		public virtual void VisitCustomAttributeCollection(ICustomAttributeCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitCustomAttribute(value[i]);
			}
		}

		public virtual void VisitEventDeclarationCollection(IEventDeclarationCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitEventDeclaration(value[i]);
			}
		}

		public virtual void VisitExceptionHandlerCollection(IExceptionHandlerCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitExceptionHandler(value[i]);
			}
		}

		public virtual void VisitExpressionAndDirectionCollection(IExpressionAndDirectionCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitExpressionAndDirection(value[i]);
			}
		}

		public virtual void VisitExpressionCollection(IExpressionCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitExpression(value[i]);
			}
		}

		public virtual void VisitFieldDeclarationCollection(IFieldDeclarationCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitFieldDeclaration(value[i]);
			}
		}

		public virtual void VisitInstructionCollection(IInstructionCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitInstruction(value[i]);
			}
		}

		public virtual void VisitMethodDeclarationCollection(IMethodDeclarationCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitMethodDeclaration(value[i]);
			}
		}

		public virtual void VisitMethodReferenceCollection(IMethodReferenceCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitMethodReference(value[i]);
			}
		}

		public virtual void VisitModuleCollection(IModuleCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitModule(value[i]);
			}
		}

		public virtual void VisitModuleReferenceCollection(IModuleReferenceCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitModuleReference(value[i]);
			}
		}

		public virtual void VisitNamespaceCollection(INamespaceCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitNamespace(value[i]);
			}
		}

		public virtual void VisitParameterDeclarationCollection(IParameterDeclarationCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitParameterDeclaration(value[i]);
			}
		}

		public virtual void VisitPropertyDeclarationCollection(IPropertyDeclarationCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitPropertyDeclaration(value[i]);
			}
		}

		public virtual void VisitQueryClauseCollection(IQueryClauseCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitQueryClause(value[i]);
			}
		}

		public virtual void VisitResourceCollection(IResourceCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitResource(value[i]);
			}
		}

		public virtual void VisitStatementCollection(IStatementCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitStatement(value[i]);
			}
		}

		public virtual void VisitStringCollection(IStringCollection value)
		{
		}

		public virtual void VisitSwitchCaseCollection(ISwitchCaseCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitSwitchCase(value[i]);
			}
		}

		public virtual void VisitTypeCollection(ITypeCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitType(value[i]);
			}
		}

		public virtual void VisitTypeDeclarationCollection(ITypeDeclarationCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitTypeDeclaration(value[i]);
			}
		}

		public virtual void VisitTypeReferenceCollection(ITypeReferenceCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitTypeReference(value[i]);
			}
		}

		public virtual void VisitUnmanagedResourceCollection(IUnmanagedResourceCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitUnmanagedResource(value[i]);
			}
		}

		public virtual void VisitVariableDeclarationCollection(IVariableDeclarationCollection value)
		{
			if (value == null) return;
			for (int i = 0; i < value.Count; i++)
			{
				this.VisitVariableDeclaration(value[i]);
			}
		}
	}
}
