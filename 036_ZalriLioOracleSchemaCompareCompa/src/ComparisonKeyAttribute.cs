/*
 * Attribute, repeatable on a class and not inherited, that names a property together with a key
 * method and, optionally, a match-rater method, all held as strings.
 */
using System;
using System.ComponentModel;



namespace ZalriLio.Oracle.SchemaCompare.Comparison
{
	
	[EditorBrowsable(EditorBrowsableState.Never)]
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = false)]
	public sealed class ComparisonKeyAttribute : Attribute
	{
		
		public ComparisonKeyAttribute(string propName, string keyMethodName)
		{
			PropName = propName;
			KeyMethodName = keyMethodName;
		}

		
		public ComparisonKeyAttribute(string propName, string keyMethodName, string matchRaterMethod)
		{
			PropName = propName;
			KeyMethodName = keyMethodName;
			MatchRaterMethod = matchRaterMethod;
		}

		
		
		public string PropName { get; }

		
		
		public string KeyMethodName { get; }

		
		
		/// <summary>
		/// Null when the two-argument constructor is used.
		/// </summary>
		public string MatchRaterMethod { get; }
	}
}
