/*
 * Supplies the empty marker type that C# init-only setters require on frameworks lacking it.
 */
namespace System.Runtime.CompilerServices
{
    public class IsExternalInit
    {
    }
}
