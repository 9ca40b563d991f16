/*
 * A parameter reference by name, with Resolve returning its declaration.
 */
namespace Reflector.CodeModel
{
    public interface IParameterReference
    {
        IParameterDeclaration Resolve();
        string Name
        {
            get;
            set;
        }
    }
}
