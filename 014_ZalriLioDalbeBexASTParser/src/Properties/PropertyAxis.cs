namespace ZalriLio.DalbeBex.ASTParser.Properties
{
	#region PropertyAxis
	/// <summary>
	///Enumeration to describe which part of the syntax tree
	///can see this property
	/// </summary>
	public enum PropertyAxis
	{
		/// <summary>
		///No Axis at all - property is not available
		/// </summary>
		NoAxis				= 0,
		/// <summary>
		///Child property, available to all node's children, or until next level property by same name is reached
		/// </summary>
		Children			= 1,
		/// <summary>
		///Right property, available to all node's children and to all node's siblings, or until next level property by same name is reached
		/// </summary>
		ChildrenAndSiblings	= 2,
		/// <summary>
		///Right property, available to just this node, until next property of the same name is encountered
		/// </summary>
		Right				= 3,
		/// <summary>
		///Inherited property, available to this node and all children, lasts until  statement ends or new scope
		///is declared (root property, so no inheritance takes place)
		/// </summary>
		Inherited			= 4,
		/// <summary>
		///The name the rewriter uses for Inherited: the property lasts for the statement's block
		/// </summary>
		Block				= Inherited,
		/// <summary>
		///The name the rewriter uses for Children: a mark on this node, seen by it and its children
		/// </summary>
		Any					= Children
	}
	#endregion
}
