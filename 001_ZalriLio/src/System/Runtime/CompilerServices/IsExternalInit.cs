/*
 * Declaring this type in this namespace lets init accessors and records compile on target
 * frameworks that lack it.
 */
namespace System.Runtime.CompilerServices
{
    public class IsExternalInit
    {
    }
}
