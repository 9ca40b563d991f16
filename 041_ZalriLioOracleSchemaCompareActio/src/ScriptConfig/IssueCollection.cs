/*
 * Groups issues so that each difference, or each name, has at most one issue of every IssueType. A
 * DifferenceIssues group is a fixed array with one slot per IssueType value; it answers the
 * scripting questions about not-null columns, insert values and datatype conversion.
 * IssueCollection keeps two maps of groups, one keyed by difference and one by issue name. It
 * enumerates the named groups before the difference groups.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Oracle.SchemaCompare.Comparison;
using ZalriLio.Oracle.Utils;
using ZalriLio.Shared.Utils;

namespace ZalriLio.Oracle.SchemaCompare.Actions.ScriptConfig
{
	internal sealed class DifferenceIssues : IEnumerable<Issue>
	{
		/// <summary>
		/// Read once per process; its length sets the slot count for every group.
		/// </summary>
		private static readonly Array s_IssueTypes = Enum.GetValues(typeof(IssueType));

		private readonly Issue[] m_Issues = new Issue[s_IssueTypes.Length];

		public Issue this[IssueType issueType]
		{
			// Indexing by the enum's integer value assumes each IssueType value is below the
			// number of enum members; an empty slot returns null.
			get { return m_Issues[(int)issueType]; }
		}

		public void Add(Issue i)
		{
			// A second issue of the same type in one group throws ArgumentException instead of
			// replacing the first.
			if (m_Issues[(int)i.IssueType] != null)
				throw new ArgumentException("Issue type already exists");

			m_Issues[(int)i.IssueType] = i;
		}

		public int Count
		{
			// Counts filled slots, so an InsertNotNull issue plus a DatatypeConversion issue give
			// 2.
			get { return m_Issues.Count(issue => issue != null); }
		}

		public IEnumerator<Issue> GetEnumerator()
		{
			// Yields issues in IssueType value order and skips empty slots.
			return m_Issues.Where(issue => issue != null).GetEnumerator();
		}

		public bool HasForceNotNullToNull()
		{
			// The cast throws InvalidCastException if the InsertNotNull slot holds an issue that
			// is not an AddNotNullIssue.
			var issue = (AddNotNullIssue)m_Issues[(int)IssueType.InsertNotNull];
			return issue != null && issue.IsForceNotNullToNull();
		}

		public bool HasInsertValue(out string value)
		{
			value = null;

			var issue = (AddNotNullIssue)m_Issues[(int)IssueType.InsertNotNull];
			return issue != null && issue.IsInsertValue(out value);
		}

		public bool HasDatatypeConversion(out ResolutionType resolutionType, out string value)
		{
			Issue issue = m_Issues[(int)IssueType.DatatypeConversion];
			if (issue != null)
			{
				// A DatatypeConversion issue wins; a LossScalePrecision issue in the same group is
				// consulted only when there is none.
				resolutionType = issue.ResolutionType;
				value = issue.Data;
				return true;
			}

			issue = m_Issues[(int)IssueType.LossScalePrecision];
			if (issue != null)
			{
				resolutionType = issue.ResolutionType;
				value = issue.Data;
				return true;
			}

			// With neither issue present, the outputs are null and Skip and the method returns
			// false.
			value = null;
			resolutionType = ResolutionType.Skip;
			return false;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	internal sealed class IssueCollection : IEnumerable<Issue>
	{
		private readonly Dictionary<IDifference, DifferenceIssues> m_DifferenceIssues 
			= new Dictionary<IDifference, DifferenceIssues>();

		private readonly Dictionary<string, DifferenceIssues> m_OtherIssues 
			= new Dictionary<string, DifferenceIssues>();

		internal void AddIssue(Issue i)
		{
			// The key is Name as evaluated at this moment; if Name later returns something else,
			// the issue stays under the old key.
			m_OtherIssues.AddValueIfNotExists(i.Name, () => new DifferenceIssues()).Add(i);
		}

		internal void AddDifferenceIssue(DifferenceIssue i)
		{
			// Keys use the dictionary's default equality for IDifference.
			m_DifferenceIssues.AddValueIfNotExists(i.Difference, () => new DifferenceIssues()).Add(i);
		}
		
		/// <summary>
		/// Counts groups, not issues: one difference with two issues plus one named issue gives 2.
		/// </summary>
		public int Count { get { return m_DifferenceIssues.Count + m_OtherIssues.Count; }}

		public bool TryGetValue(string key, IssueType issueType, out Issue issue)
		{
			DifferenceIssues issues;
			// Returns false when either the group or its slot for the type is missing.
			issue = TryGetValue(key, out issues) ? issues[issueType] : null;
			return issue != null;
		}

		public bool TryGetValue(string key, out DifferenceIssues value)
		{
			return m_OtherIssues.TryGetValue(key, out value);
		}

		public bool TryGetValue(IDifference key, IssueType issueType, out Issue issue)
		{
			DifferenceIssues issues;
			issue = TryGetValue(key, out issues) ? issues[issueType] : null;
			return issue != null;
		}

		public bool TryGetValue(IDifference key, out DifferenceIssues value)
		{
			return m_DifferenceIssues.TryGetValue(key, out value);
		}

		public IEnumerator<Issue> GetEnumerator()
		{
			// Order within each map follows Dictionary enumeration, which is not guaranteed.
			foreach (KeyValuePair<string, DifferenceIssues> pair in m_OtherIssues)
				foreach (Issue c in pair.Value)
					yield return c;

			foreach (KeyValuePair<IDifference, DifferenceIssues> pair in m_DifferenceIssues)
				foreach (Issue c in pair.Value)
					yield return c;
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
