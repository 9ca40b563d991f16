/*
 * An internal kind of resource that also carries a settable assembly reference.
 */
namespace Reflector.CodeModel
{
    internal interface IAssemblyReferenceResource : IResource
    {
        IAssemblyReference AssemblyReference
        {
            get;
            set;
        }
    }
}
