/*
 * An internal interface exposing a single settable MethodIsIterator flag.
 */
namespace Reflector.CodeModel
{
    internal interface IMethodIsIterator
    {
        bool MethodIsIterator
        {
            get;
            set;
        }
    }
}
