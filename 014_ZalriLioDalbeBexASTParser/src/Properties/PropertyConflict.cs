using System;

namespace ZalriLio.DalbeBex.ASTParser.Properties
{
	#region PropertyConflict
	/// <summary>
	/// Enumeration to describe what happens when an attempt is made to set a property where the axis
	/// denotes a property is already set
	/// </summary>
	public enum PropertyConflict
	{
		/// <summary>
		/// Exception is thrown by <see cref="Element.SetProperty(IProperty)"/>
		/// </summary>
		Clash,
		/// <summary>
		/// Duplicate is ignored by <see cref="Element.SetProperty(IProperty)"/>
		/// </summary>
		Duplicate,
		/// <summary>
		/// Replace allows <see cref="Element.SetProperty(IProperty)"/> to replace old property
		/// with new one
		/// </summary>
		Replace,
		/// <summary>
		/// The name the rewriter uses for Replace: the value set last is the one seen
		/// </summary>
		Uncontested = Replace,
		/// <summary>
		/// The name the rewriter uses for Duplicate: the value set first stays
		/// </summary>
		OuterTakesPrecedence = Duplicate,
	}
	#endregion
}
