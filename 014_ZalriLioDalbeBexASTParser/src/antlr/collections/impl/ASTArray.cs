namespace antlr.collections.impl
{
public class ASTArray
{
	public AST[] array;
	
	public int size;
	
	/// <summary>
	/// Capacity is fixed here, and a negative capacity throws OverflowException; size starts at
	/// zero.
	/// </summary>
	public ASTArray(int capacity)
	{
		array = new AST[capacity];
	}
}
}
