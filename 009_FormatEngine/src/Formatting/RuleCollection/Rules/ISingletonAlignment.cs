/*
 * Alignment that merges with another of its type through CombineWith, which returns the combined
 * result.
 */
namespace Format.Engine.Formatting.RuleCollection.Rules
{
    public interface ISingletonAlignment<TAlignment>
    {
        TAlignment CombineWith(TAlignment other);
    }
}
