/*
 * Describes a method's return value: its type and the custom attributes attached to it. The type
 * slot may hold the owning MethodDeclaration as a placeholder, which triggers that method's
 * signature decode on first read.
 */
using System;

namespace Reflector.CodeModel.Assembly
{
	internal class MethodReturnType : IMethodReturnType
	{
		internal MethodReturnType(MethodDeclaration declaringMethod)
		{
			this.type = declaringMethod;
		}

		internal MethodReturnType(IType type)
		{
			this.type = type;
		}

		#region Type

		public IType Type
		{
			get
			{
				// The full decode replaces the placeholder through the Type setter, so the value
				// returned is the decoded type.
				MethodDeclaration declaringMethod = type as MethodDeclaration;
				if (declaringMethod != null)
				{
					declaringMethod.DecodeMethodSignature();
				}
				return (IType)type;
			}
			set
			{
				type = value;
			}
		}

		#endregion

		#region Attributes

		public ICustomAttributeCollection Attributes
		{
			get
			{
				// While the placeholder remains, the module decodes member attributes first.
				MethodDeclaration declaringMethod = type as MethodDeclaration;
				if (declaringMethod != null)
				{
					declaringMethod.GetModule().DecodeMemberCustomAttributes();
				}
				if (customAttributes == null)
				{
					return CustomAttributeCollection.Empty;
				}
				return new CustomAttributeCollection(customAttributes);
			}
		}

		#endregion

		internal void AddCustomAttribute(ICustomAttribute customAttribute)
		{
			if (customAttributes == null)
			{
				customAttributes = new ICustomAttribute[1];
				customAttributes[0] = customAttribute;
			}
			else
			{
				ICustomAttribute[] oldArray = customAttributes;
				customAttributes = new ICustomAttribute[oldArray.Length + 1];
				oldArray.CopyTo(customAttributes, 0);
				customAttributes[oldArray.Length] = customAttribute;
			}
		}

		public override string ToString()
		{
			return this.Type.ToString();
		}

		private ICustomAttribute[] customAttributes;
		private object type;
	}
}
