/*
 * Describes one parameter by name, type and custom attributes, and acts as its own reference, so
 * Resolve returns the same instance. ToString prints the type and then the name, separated by one
 * space, and needs both to be set. The attribute collection is created empty on first read.
 */
namespace Reflector.CodeModel.Memory
{
    using System;
    using System.Globalization;
    using System.IO;

    public class ParameterDeclaration : IParameterDeclaration, IParameterReference, ICustomAttributeProvider
    {
        private ICustomAttributeCollection customAttributes;
        private string name;
        private IType parameterType;

        public IParameterDeclaration Resolve()
        {
            return this;
        }

        /// <summary>
        /// Example: a parameter type printing as int32 and the name count give `int32 count`.
        /// </summary>
        public override string ToString()
        {
            string str;
            using (StringWriter writer = new StringWriter(CultureInfo.InvariantCulture))
            {
                writer.Write(this.ParameterType.ToString());
                writer.Write(" ");
                writer.Write(this.Name.ToString());
                str = writer.ToString();
            }
            return str;
        }

        public ICustomAttributeCollection Attributes
        {
            get
            {
                if (this.customAttributes == null)
                {
                    this.customAttributes = new CustomAttributeCollection();
                }
                return this.customAttributes;
            }
        }

        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                if (this.name != value)
                {
                    this.name = value;
                }
            }
        }

        public IType ParameterType
        {
            get
            {
                return this.parameterType;
            }
            set
            {
                if (this.parameterType != value)
                {
                    this.parameterType = value;
                }
            }
        }
    }
}
