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

	/// <summary>Appends a node (null included) and returns this array, so calls chain.</summary>
	public ASTArray add(AST node)
	{
		array[size++] = node;
		return this;
	}
}
}
