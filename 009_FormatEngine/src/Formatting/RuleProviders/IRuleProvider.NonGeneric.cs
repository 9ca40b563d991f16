namespace Format.Engine.Formatting.RuleProviders
{
    /// <summary>
    /// Common base of every IRuleProvider&lt;TFragmentType&gt;, whatever fragment type it serves.
    /// </summary>
    internal interface IRuleProvider
    {
    }
}
