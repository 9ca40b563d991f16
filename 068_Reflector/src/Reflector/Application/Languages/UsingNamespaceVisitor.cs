/*
 * Walks a code model with the Visitor base class and collects the distinct namespace names of the
 * types that the visited declarations and expressions refer to. Each override takes the types from
 * its node (base types, member signatures, casts, object creation, attribute constructors,
 * type-name targets of member references) and passes them to ProcessType. It then calls the base
 * method so traversal continues into child nodes. ProcessType unwraps arrays, pointers, modifiers,
 * generic arguments and nested-type owners until it reaches a top-level type reference, whose
 * namespace AddNamespace records unless it matches the namespace being visited. Read Namespaces
 * after the traversal, since it sorts the shared list in place.
 */
namespace Reflector.Application.Languages
{
	using Reflector.CodeModel;
	using Reflector.CodeModel.Visitor;

	using System;
	using System.Collections;

	internal class UsingNamespaceVisitor : Visitor
	{
		/// <summary>
		/// Holds distinct namespace strings in insertion order until Namespaces sorts them;
		/// AddNamespace keeps duplicates out.
		/// </summary>
		private ArrayList namespaces = new ArrayList();
		/// <summary>
		/// The namespace whose contents are currently being visited, or null outside any namespace;
		/// AddNamespace uses it to skip references to the enclosing namespace.
		/// </summary>
		private INamespace namespaceDeclaration;

		public ICollection Namespaces
		{
			get
			{
				// ArrayList.Sort reorders the stored list itself and the same list is returned, so
				// names added after this read stay unsorted until the next read.
				namespaces.Sort();
                return namespaces;
			}
		}

		public override void VisitNamespace(INamespace value)
		{
			// Saving and restoring the previous value puts back the earlier enclosing namespace
			// once this one is done, or null at top level.
			INamespace oldValue = namespaceDeclaration;
			namespaceDeclaration = value;
			base.VisitNamespace(value);
			namespaceDeclaration = oldValue;
		}
		public override void VisitTypeDeclaration(ITypeDeclaration value)
		{
			ProcessType(value.BaseType);
			foreach (IType contract in value.Interfaces)
			{
				ProcessType(contract);
			}
			base.VisitTypeDeclaration(value);
		}
		public override void VisitFieldDeclaration(IFieldDeclaration value)
		{
			ProcessType(value.FieldType);
			base.VisitFieldDeclaration(value);
		}
		public override void VisitMethodDeclaration(IMethodDeclaration value)
		{
			ProcessType(value.ReturnType.Type);
			foreach (IParameterDeclaration parameter in value.Parameters)
			{
				ProcessType(parameter.ParameterType);
			}
			base.VisitMethodDeclaration(value);
		}
		public override void VisitDelegateCreateExpression(IDelegateCreateExpression value)
		{
			ProcessType(value.DelegateType);
			base.VisitDelegateCreateExpression(value);
		}
		public override void VisitPropertyDeclaration(IPropertyDeclaration value)
		{
			ProcessType(value.PropertyType); 
			foreach (IParameterDeclaration parameter in value.Parameters)
			{
				ProcessType(parameter.ParameterType);
			}
			base.VisitPropertyDeclaration(value);
		}
		public override void VisitEventDeclaration(IEventDeclaration value)
		{
			ProcessType(value.EventType);
			base.VisitEventDeclaration(value);
		}
		public override void VisitCustomAttribute(ICustomAttribute value)
		{
			ProcessType(value.Constructor.DeclaringType);
			base.VisitCustomAttribute(value);
		}
		public override void VisitVariableDeclaration(IVariableDeclaration value)
		{
			ProcessType(value.VariableType);
			base.VisitVariableDeclaration(value);
		}
		public override void VisitObjectCreateExpression(IObjectCreateExpression value)
		{
			ProcessType(value.Type);
			base.VisitObjectCreateExpression(value);
		}
		public override void VisitTypeOfExpression(ITypeOfExpression value)
		{
			ProcessType(value.Type);
			base.VisitTypeOfExpression(value);
		}
		public override void VisitSizeOfExpression(ISizeOfExpression value)
		{
			ProcessType(value.Type);
			base.VisitSizeOfExpression(value);
		}
		public override void VisitCastExpression(ICastExpression value)
		{
			ProcessType(value.TargetType);
			base.VisitCastExpression(value);
		}
		public override void VisitTryCastExpression(ITryCastExpression value)
		{
			ProcessType(value.TargetType);
			base.VisitTryCastExpression(value);
		}
		public override void VisitCanCastExpression(ICanCastExpression value)
		{
			ProcessType(value.TargetType);
			base.VisitCanCastExpression(value);
		}
		public override void VisitStackAllocateExpression(IStackAllocateExpression value)
		{
			ProcessType(value.Type);
			base.VisitStackAllocateExpression(value);
		}
		public override void VisitMethodReferenceExpression(IMethodReferenceExpression value)
		{
			// Only access through a type name counts here; an instance target fails the cast,
			// becomes null, and ProcessTarget ignores it.
			ProcessTarget(value.Target as ITypeReferenceExpression);
			base.VisitMethodReferenceExpression(value);
		}
		public override void VisitFieldReferenceExpression(IFieldReferenceExpression value)
		{
			ProcessTarget(value.Target as ITypeReferenceExpression);
			base.VisitFieldReferenceExpression(value);
		}
		public override void VisitPropertyReferenceExpression(IPropertyReferenceExpression value)
		{
			ProcessTarget(value.Target as ITypeReferenceExpression);
			base.VisitPropertyReferenceExpression(value);
		}
		public override void VisitEventReferenceExpression(IEventReferenceExpression value)
		{
			ProcessTarget(value.Target as ITypeReferenceExpression);
			base.VisitEventReferenceExpression(value);
		}

		private void ProcessTarget(ITypeReferenceExpression value)
		{
			if (value != null)
			{
				ProcessType(value.Type);
			}
		}
		private void ProcessType(IType type)
		{
			if (type is ITypeReference)
			{
				ITypeReference value = (ITypeReference)type;
				// Generic arguments are handled first, so a reference like List<Foo> adds the
				// namespaces of both Foo and List.
				foreach (IType argument in value.GenericArguments)
				{
					ProcessType(argument);
				}
				// For a nested type such as Outer.Inner, recursion climbs to the outermost
				// declaring type, and only that type's namespace is added.
				ITypeReference owner = value.Owner as ITypeReference;
				if (owner != null)
				{
					ProcessType(owner);
					return;
				}
				AddNamespace(value.Namespace);
				return;
			}
			if (type is IArrayType)
			{
				ProcessType(((IArrayType)type).ElementType);
				return;
			}
			if (type is IPointerType)
			{
				ProcessType(((IPointerType)type).ElementType);
				return;
			}
			if (type is IReferenceType)
			{
				ProcessType(((IReferenceType)type).ElementType);
				return;
			}
			// Both the wrapped type and the modifier type are processed, so the modifier's
			// namespace is collected as well.
			if (type is IOptionalModifier)
			{
				IOptionalModifier modifier = (IOptionalModifier)type;
				ProcessType(modifier.ElementType);
				ProcessType(modifier.Modifier);
				return;
			}
			if (type is IRequiredModifier)
			{
				IRequiredModifier modifier = (IRequiredModifier)type;
				ProcessType(modifier.ElementType);
				ProcessType(modifier.Modifier);
				return;
			}
			// Only the function pointer's return and parameter types are processed; any other type
			// kind falls through and adds nothing.
			if (type is IFunctionPointer)
			{
				IFunctionPointer pointer = (IFunctionPointer)type;
				ProcessType(pointer.ReturnType.Type);
				foreach (IParameterDeclaration declaration in pointer.Parameters)
				{
					ProcessType(declaration.ParameterType);
				}
			}
		}
		private void AddNamespace(string namespaceName)
		{
			// While visiting namespace "A", a type in "A" is skipped but a type in "A.Sub" is
			// added; Contains is a linear scan.
			if ((namespaceDeclaration == null) || (namespaceName != namespaceDeclaration.Name))
			{
				if (!namespaces.Contains(namespaceName))
				{
					namespaces.Add(namespaceName);
				}
			}
		}
	}
}
