/*
 * Turns an assembly reference and a local path into a resolved IAssembly.
 */
using System.Security.Cryptography;

namespace Reflector.CodeModel
{
    public interface IAssemblyResolver
    {
        IAssembly Resolve(IAssemblyReference value, string localPath);
    }
}
