namespace System.Runtime.CompilerServices
{
    /// <summary>
    /// Declares this compiler type so required members build against .NET Framework 4.8: the
    /// compiler marks constructors of types with required members with it.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true, Inherited = false)]
    public sealed class CompilerFeatureRequiredAttribute : Attribute
    {
        public CompilerFeatureRequiredAttribute(string featureName)
        {
            FeatureName = featureName;
        }

        public string FeatureName { get; }

        public bool IsOptional { get; set; }
    }
}
