namespace antlr
{
/// <summary>
/// In ANTLR 2 a non-zero guessing level marks predicate evaluation, when actions are skipped.
/// </summary>
public class TreeParserSharedInputState
{
	/// <summary>Track invocation nesting level.</summary>
	public int guessing = 0;
	
	/// <summary>Reset TreeParserSharedInputState to constructor state.</summary>	
	public virtual void reset()
	{
		this.guessing = 0;
	}
}
}
