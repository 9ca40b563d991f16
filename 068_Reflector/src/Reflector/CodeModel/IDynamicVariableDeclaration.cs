/*
 * Exposes a single settable Dynamic flag for the variable declarations that implement it.
 */
namespace Reflector.CodeModel
{
    public interface IDynamicVariableDeclaration
    { 
        bool Dynamic
        {
            get;
            set;
        }
    }
}
