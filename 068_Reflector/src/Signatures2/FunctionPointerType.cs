/*
 * Wraps a non-null function pointer as a signature node. Only its ElementType can be read, because
 * Name and Namespace throw NotSupportedException.
 */
using System;
using Reflector;
using Reflector.CodeModel;
using Contracts;
using App.Resources;

namespace Signatures2
{
	sealed class FunctionPointerType : IFunctionPointerSignature, ITypeReference2
	{
		IFunctionPointer functionPointer;
		public FunctionPointerType(IFunctionPointer functionPointer)
		{
			if (functionPointer == null)
			{
				throw new ArgumentNullException((string)StringTable2.TextAt108690Len14());
			}
			this.functionPointer = functionPointer;
		}
		public ElementKind ElementType
		{
			get
			{
				return ElementKind.Reference;
			}
		}
		/// <summary>
		/// Containers that build their names from the element's name, such as
		/// ArrayTypeAdapter.Name, therefore throw when the element is a function pointer.
		/// </summary>
		public string Name
		{
			get
			{
				throw new NotSupportedException();
			}
		}
		public string Namespace
		{
			get
			{
				throw new NotSupportedException();
			}
		}
    }
}
