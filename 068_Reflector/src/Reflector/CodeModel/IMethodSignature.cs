/*
 * A method signature: the HasThis and ExplicitThis flags, the calling convention, the return type
 * with its attributes, and a get-only parameter list.
 */
namespace Reflector.CodeModel
{
    public interface IMethodSignature
    {
        bool HasThis
        {
            get;
            set;
        }
        bool ExplicitThis
        {
            get;
            set;
        }
        MethodCallingConvention CallingConvention
        {
            get;
            set;
        }
        IMethodReturnType ReturnType
        {
            get;
            set;
        }
        IParameterDeclarationCollection Parameters
        {
            get;
        }
    }
}
