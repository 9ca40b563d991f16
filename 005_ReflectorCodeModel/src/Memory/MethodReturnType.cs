/*
 * Holds the return type of a method signature together with its custom attributes. The attribute
 * collection is created on first read, and the type stays null until assigned.
 */
namespace Reflector.CodeModel.Memory
{
	public class MethodReturnType : IMethodReturnType, ICustomAttributeProvider
	{
		private IType m_type;
		private ICustomAttributeCollection m_customAttributes;
		
		public IType Type
		{
			get { return m_type; }
			set
			{
				if (!object.ReferenceEquals(m_type, value)) 
				{
					m_type = value;
				}
			}
		}

		public ICustomAttributeCollection Attributes
		{
			get 
			{
				// Lazy creation means a read on a fresh instance always returns an empty, non-null
				// collection.
				if (m_customAttributes == null)
				{
					m_customAttributes = new CustomAttributeCollection();
				}
				return m_customAttributes;
			}
		}
	}
}
