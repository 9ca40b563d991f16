using ZalriLio.DalbeBex.Engine;

/// <summary>
/// A simple helper class to track pairs of objects, and a match score
/// </summary>
internal sealed class FuzzyMatch
{
    private readonly IDatabaseObject _obj1;
    private readonly IDatabaseObject _obj2;
    private readonly int _score;

    internal IDatabaseObject First
    {
        get { return _obj1; }
    }

    internal IDatabaseObject Second
    {
        get { return _obj2; }
    }

    internal int Score
    {
        get { return _score; }
    }

    /// <summary>
    /// Initializes a new object with two objects and a match score
    /// </summary>
    internal FuzzyMatch(IDatabaseObject obj1, IDatabaseObject obj2, int score)
    {
        _obj1 = obj1;
        _obj2 = obj2;
        _score = score;
    }

    /// <summary>
    /// Determines if two objects are the same.
    /// </summary>
    public override bool Equals(object obj)
    {
        // OK, so this is overkill - two objects are the same *type*, so if
        // either object appears twice we have a problem. No need to check both
        // FQNs!
        FuzzyMatch pair = (FuzzyMatch)obj;
        // Two matches are equal when either side's qualified name matches, so a match sharing just
        // one object counts as a duplicate. obj must be a non-null FuzzyMatch, or the cast or
        // member access throws.
        if (_obj1.FullyQualifiedName.Equals(pair._obj1.FullyQualifiedName)
            || _obj2.FullyQualifiedName.Equals(pair._obj2.FullyQualifiedName))
            return true;
        return false;
    }

    /// <summary>
    /// Gets the hash code for this object - this isn't supported for fuzzy
    /// matching mappings.
    /// </summary>
    public override int GetHashCode()
    {
        // Equality on either side is not transitive, so no consistent hash exists, and using this
        // type as a hash key throws.
        throw new MappingException("GetHashCode isn't supported when fuzzy matching");
    }
}
