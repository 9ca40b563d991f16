/*
 * Orders diagram nodes by fully qualified name, ignoring case under invariant-culture rules and
 * putting nulls first; Instance is the shared comparer used to sort the PDF report.
 */
using System;
using System.Collections.Generic;
using App.Diagram;

namespace DependencyReport
{
	internal class FullNameComparer : IComparer<ObjectNode>
	{
		public static readonly FullNameComparer Instance = new FullNameComparer();

		int IComparer<ObjectNode>.Compare(ObjectNode x, ObjectNode y)
		{
			// Null values sort at the beginning
			if(x == null && y == null )
				return 0;
			if( x == null )
				return -1;
			if( y == null )
				return 1;
			return StringComparer.InvariantCultureIgnoreCase.Compare(x.FullyQualifiedName, y.FullyQualifiedName);
		}
	}
}
