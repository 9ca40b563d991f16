/*
 * A parameter declaration that adds a parameter type and custom attributes to the parameter
 * reference.
 */
namespace Reflector.CodeModel
{
    public interface IParameterDeclaration : IParameterReference, ICustomAttributeProvider
    {
        IType ParameterType
        {
            get;
            set;
        }
    }
}
