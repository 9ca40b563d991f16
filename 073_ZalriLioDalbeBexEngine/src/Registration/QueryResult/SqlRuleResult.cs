/*
 * Holds one rule row with its owner, name, id and text, mapped per row by CreateFrom through
 * QueryResult.CreateFrom.
 */
namespace ZalriLio.DalbeBex.Engine.Registration.QueryResult
{
	using System.Collections.Generic;

	public class SqlRuleResult
	{
		private string _text;
		private int _id;
		private string _ruleName;
		private string _ruleOwner;

		public string Text
		{
			get { return _text; }
			set { _text = value; }
		}

		public int ID
		{
			get { return _id; }
			set { _id = value; }
		}

		public string RuleName
		{
			get { return _ruleName; }
			set { _ruleName = value; }
		}

		public string RuleOwner
		{
			get { return _ruleOwner; }
			set { _ruleOwner = value; }
		}

		internal static IEnumerable<SqlRuleResult> CreateFrom(ICancellationStatus status, DatabaseHelperResultSet resultSet)
		{
			// RuleOwner, RuleName and Text become null for non-string values such as DBNull; ID is
			// an unboxing cast that throws InvalidCastException if the ID column does not hold an
			// int.
			return QueryResult.CreateFrom<SqlRuleResult>(
				status,
				resultSet,
				r => new SqlRuleResult
				     {
				                         RuleOwner = r["RuleOwner"] as string,
				                         RuleName = r["RuleName"] as string,
				                         ID = (int) r["ID"],
				                         Text = r["Text"] as string
				     });
		}
	}
}
