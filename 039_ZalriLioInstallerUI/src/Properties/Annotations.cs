using System;

namespace ZalriLio.Installer.UI.Properties
{
    /// <summary>
    ///   Specify what is considered used implicitly.
    /// </summary>
    [Flags]
    public enum ImplicitUseKindFlags
    {
        /// <summary>
        /// Default combines Access, Assign and InstantiatedWithFixedConstructorSignature, giving 1
        /// | 2 | 4 = 7.
        /// </summary>
        Default = Access | Assign | InstantiatedWithFixedConstructorSignature,

        // Member reading
        Access = 1,

        // Member assignment
        Assign = 2,

        /// <summary>
        /// The type is created through a constructor with a known, fixed signature.
        /// </summary>
        InstantiatedWithFixedConstructorSignature = 4,

        /// <summary>
        /// The type is created by some means that does not rely on a fixed constructor signature.
        /// </summary>
        InstantiatedNoFixedConstructorSignature = 8
    }

    /// <summary>
    ///   Specify what is considered used implicitly.
    /// </summary>
    [Flags]
    public enum ImplicitUseTargetFlags
    {
        /// <summary>
        /// Default is the same value as Itself, which is 1.
        /// </summary>
        Default = Itself,
        Itself = 1,
        Members = 2,
        /// <summary>
        /// Itself | Members gives 1 | 2 = 3.
        /// </summary>
        WithMembers = Itself | Members
    }

    /// <summary>
    /// UpdatedContent is 2 | 4 = 6, so it includes ModifyExistingContent, and a test for that flag
    /// matches it too.
    /// </summary>
    [Flags]
    public enum CollectionAccessType
    {
        /// <summary>Method does not use or modifies content of the collection.</summary>
        None = 0,

        /// <summary>Method only reads content of the collection but does not modify it.</summary>
        Read = 1,

        /// <summary>Method can change content of the collection but does not add new elements.</summary>
        ModifyExistingContent = 2,

        /// <summary>Method can add new elements to the collection.</summary>
        UpdatedContent = ModifyExistingContent | 4
    }

    /// <summary>
    ///   Provides conditions type.
    /// </summary>
    public enum AssertionConditionType
    {
        /// <summary>Indicates generic assertion or check method.</summary>
        IS_TRUE = 0,

        /// <summary>Indicates generic negative assertion or check method.</summary>
        IS_FALSE = 1,

        /// <summary>Indicates generic null-value assertion or check method.</summary>
        IS_NULL = 2,

        /// <summary>Indicates generic not-null-value assertion or check method.</summary>
        IS_NOT_NULL = 3
    }
}
