/*
 * Holds a method's return type and its custom attributes; the attribute collection is created on
 * first read, so Attributes never returns null.
 */
namespace Reflector.CodeModel.Memory
{
    using System;

    public class MethodReturnType : IMethodReturnType
	{
		private IType type = null;
        private ICustomAttributeCollection customAttributes = null;

        public IType Type
		{
			get { return this.type; }
			set 
			{ 
				if (this.type != value)
				{					
					this.type = value;
				}
			}
		}

		public ICustomAttributeCollection Attributes 
		{ 
			get 
			{
                if (this.customAttributes == null) this.customAttributes = new CustomAttributeCollection();
				return this.customAttributes;
			} 			
		}
	}
}
