namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Declares this compiler type so required members build against .NET Framework 4.8, whose
    /// runtime does not define it.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Struct | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class RequiredMemberAttribute : Attribute
    {
    }
}
