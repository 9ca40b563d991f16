/*
 * An IL-level method body: the max stack depth and the local-initialization flag, plus get-only
 * lists of local variables, exception handlers and instructions.
 */
namespace Reflector.CodeModel
{
    public interface IMethodBody
    {
        int MaxStack
        {
            get;
            set;
        }
        bool InitializeLocalVariables
        {
            get;
            set;
        }
        IVariableDeclarationCollection LocalVariables
        {
            get;
        }
        IExceptionHandlerCollection ExceptionHandlers
        {
            get;
        }
        IInstructionCollection Instructions
        {
            get;
        }
    }
}
