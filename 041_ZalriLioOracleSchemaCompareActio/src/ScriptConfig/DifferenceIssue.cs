/*
 * Ties an Issue to the schema difference it comes from and builds its display name from that
 * difference. Name takes the object's fully qualified name from the source side when present,
 * otherwise from the target. When the difference has a parent, the parent's name is put in front
 * with a dot.
 */
using System;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.SchemaCompare.Comparison.Differences;
using ZalriLio.Oracle.SchemaCompare.ObjectModel;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig
{
	public abstract class DifferenceIssue : Issue
	{
		private readonly IDifference m_Difference;

		internal DifferenceIssue(IDifference difference, IssueType type)
			: base(type)
		{
			m_Difference = difference;
		}

		public IDifference Difference
		{
			get { return m_Difference; }
		}

		public override string Name
		{
			get
			{
				string name = GetDifferentFullyQualifiedName(m_Difference);

				var parentObject = "";
				var parentOb = m_Difference as IHasParentSchemaObjectDifference;
				if (parentOb != null)
				{
					ISchemaObjectDifference parent = parentOb.GetParent();
					if (parent != null)
					{
						parentObject = GetDifferentFullyQualifiedName(parent);
					}
				}
				// Example: a parent name A.T and a child name C give A.T.C; an empty parent name
				// leaves just C.
				return string.IsNullOrEmpty(parentObject) ? name : parentObject + "." + name;
			}
		}

		private static string GetDifferentFullyQualifiedName(IDifference difference)
		{
			// Throws when neither side is an IDatabaseObject, including when both sides are null;
			// the parent's name goes through this check too.
			var result = (difference.ObjectInSource ?? difference.ObjectInTarget) as IDatabaseObject;
			if (result == null)
				throw new Exception("Difference not inhereted from IDatabaseObject");
			return result.FullyQualifiedName;
		}
	}
}
