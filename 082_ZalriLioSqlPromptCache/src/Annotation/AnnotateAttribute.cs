using System;

namespace ZalriLio.SqlPrompt.Cache.Annotation
{
    /// <summary>
    /// Marks a member for readers of the code (e.g. one that nothing calls); it changes nothing at
    /// run time.
    /// </summary>
    [AttributeUsage(AttributeTargets.All, AllowMultiple = true)]
    internal sealed class AnnotateAttribute : Attribute
    {
        public AnnotateAttribute(AnnotationType annotationType)
        {
            AnnotationType = annotationType;
        }

        public AnnotationType AnnotationType { get; }
    }

    internal enum AnnotationType
    {
        Unused
    }
}
