namespace ZalriLio.SqlPrompt.Engine.Candidates
{
    using System.Globalization;
    using System.Resources;

    /// <summary>
    /// A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [System.Diagnostics.DebuggerNonUserCode]
    internal class DerivedTableCandidateResources
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal DerivedTableCandidateResources()
        {
        }

        /// <summary>
        /// Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static ResourceManager ResourceManager
        {
            get
            {
                if (ReferenceEquals(resourceMan, null))
                {
                    ResourceManager temp = new ResourceManager("ZalriLio.SqlPrompt.Engine.Candidates.DerivedTableCandidateResources", typeof(DerivedTableCandidateResources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        /// Overrides the current thread's CurrentUICulture property for all
        /// resource lookups using this strongly typed resource class.
        /// </summary>
        internal static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        internal static string Err_AliasTableFirstChild
        {
            get { return ResourceManager.GetString("Err_AliasTableFirstChild", resourceCulture); }
        }

        internal static string Err_AliasTableSecondChild
        {
            get { return ResourceManager.GetString("Err_AliasTableSecondChild", resourceCulture); }
        }

        internal static string Err_InvalidAlias
        {
            get { return ResourceManager.GetString("Err_InvalidAlias", resourceCulture); }
        }

        internal static string Err_SubqueryTableFirstChild
        {
            get { return ResourceManager.GetString("Err_SubqueryTableFirstChild", resourceCulture); }
        }

        internal static string Err_TableSubqueryFirstChild
        {
            get { return ResourceManager.GetString("Err_TableSubqueryFirstChild", resourceCulture); }
        }

        internal static string Value_None
        {
            get { return ResourceManager.GetString("Value_None", resourceCulture); }
        }
    }
}
