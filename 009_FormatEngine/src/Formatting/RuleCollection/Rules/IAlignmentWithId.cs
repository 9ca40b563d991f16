/*
 * Marks an alignment that carries an integer Id.
 */
namespace Format.Engine.Formatting.RuleCollection.Rules
{
    internal interface IAlignmentWithId
    {
        int Id { get; }
    }
}
