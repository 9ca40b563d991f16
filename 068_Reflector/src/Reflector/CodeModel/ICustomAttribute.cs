/*
 * A custom attribute application: the constructor it calls and a get-only list of argument
 * expressions.
 */
namespace Reflector.CodeModel
{
    public interface ICustomAttribute
    {
        IMethodReference Constructor
        {
            get;
            set;
        }
        IExpressionCollection Arguments
        {
            get;
        }
    }
}
