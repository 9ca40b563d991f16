/*
 * Links a proxy to the method declaration it targets through a settable Target.
 */
namespace Reflector.CodeModel
{
    public interface IProxyMethod
    {
        IMethodDeclaration Target
        {
            get;
            set;
        }
    }
}
