namespace Microsoft.CodeAnalysis
{
    internal sealed class EmbeddedAttribute : System.Attribute { }
}
#if NETSTANDARD
namespace System.Runtime.CompilerServices
{
    internal sealed class IsReadOnlyAttribute : System.Attribute
    {
    }
}
#endif

#pragma warning disable CS8019

#if NETCOREAPP
#elif NETSTANDARD
namespace System.Runtime.CompilerServices
{

    /// <summary>Indicates that the compiler can treat all unannotated string parameters as nullable.</summary>
    // See https://github.com/dotnet/runtime/blob/f8971e73cc29e927c8a7a4c8bd8de52b03278c38/src/libraries/System.Private.CoreLib/src/System/Runtime/CompilerServices/NullableAttributes.cs#L580-L589
    // and https://github.com/dotnet/runtime/blob/a861865d0282a9a5033f6307f85e21f7f2327ecf/src/libraries/System.Private.CoreLib/src/System/Runtime/CompilerServices/RuntimeHelpers.cs#L44
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface | AttributeTargets.Delegate | AttributeTargets.Method | AttributeTargets.Struct, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableContextAttribute : Attribute
    {
        /// <summary>Flag indicating whether the code is nullable or not.</summary>
        public readonly byte Flag;

        /// <summary>Initializes the attribute with a single significant flag.</summary>
        /// <param name="a">
        /// Flag indicating whether the code is nullable or not; <c>1</c> for not null, <c>2</c> for null.
        /// </param>
        public NullableContextAttribute(byte a) => Flag = a;
    }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Event | AttributeTargets.Field | AttributeTargets.GenericParameter | AttributeTargets.Parameter | AttributeTargets.Property | AttributeTargets.ReturnValue, AllowMultiple = false, Inherited = false)]
    internal sealed class NullableAttribute : Attribute
    {
        /// <summary>Optional flags associated with a symbol.</summary>
        /// <remarks>
        /// May be null if all relevant flags have been elided due to their matching a default
        /// inherited from a <see cref="NullableContextAttribute"/>.
        /// </remarks>
        public readonly byte[]? NullableFlags;

        /// <summary>Initializes the attribute with a single flag.</summary>
        /// <param name="a">Flag for a symbol, <c>0</c> for oblivious, <c>1</c> for not null, <c>2</c> for null.</param>
        public NullableAttribute(byte a) => NullableFlags = new byte[] { a };

        /// <summary>Initializes the attribute with the specified array of flags.</summary>
        /// <param name="a">
        /// The array of flags for a symbol, <c>0</c> for oblivious, <c>1</c> for not null, <c>2</c> for null.
        /// </param>
        public NullableAttribute(byte[] a) => NullableFlags = a;
    }
}
#else
#error Unknown target platform
#endif
