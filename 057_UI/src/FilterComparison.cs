/*
 * Splits one comparison such as "Price >= 5" into three parts: a bracketed column name, a
 * grid-filter operator, and a literal with its quote or hash delimiters removed. The constructor
 * runs ParseCondition, which takes the earliest operator found after position zero and maps it
 * through getActOp, negating it when notToken is set.
 */
using System;
using DevExpress.XtraGrid.Filter.Parser;

internal sealed class FilterComparison
{
	/// <summary>
	/// Index i pairs with validActualOperators[i], and getActOp's negation swap depends on this
	/// order.
	/// </summary>
	string[] validDisplayOperators = new string[] { "<>", ">=", "<=", "IS NULL", "=", "<", ">", "IS NOT NULL", "LIKE" };
	ExpressionOperators[] validActualOperators = new ExpressionOperators[] { ExpressionOperators.NotEqual, ExpressionOperators.GreaterOrEqual, ExpressionOperators.LessOrEqual, ExpressionOperators.Null, ExpressionOperators.Equal, ExpressionOperators.Less, ExpressionOperators.Greater, ExpressionOperators.NotNull, ExpressionOperators.Like, ExpressionOperators.NotLike };
	ExpressionOperators _logicOperator;
	string _value = "";
	string _condition = "";

	public ExpressionOperators Operator
	{

		get	{ return _logicOperator; }

	}

	public string ColumnName
	{

		get	{ return _condition; }
		set { _condition = value; }

	}

	public string LiteralValue
	{

		get	{ return _value; }

	}

	public FilterComparison(string condition, bool notToken)
	{
		ParseCondition(condition, notToken);
	}

	ExpressionOperators getActOp(int i, bool not)
	{
		int pos;

		// Indices 0–3 swap with 4–7, so "<>" gives Equal and "<" gives GreaterOrEqual; LIKE (8)
		// maps to index 9, NotLike.
		if (not)
		{
			//straight swaps
			if (i > 7)
				pos = validDisplayOperators.Length;
			else
				pos = (i < 4) ? i + 4 : i - 4;
		}
		else
			pos = i;

		return validActualOperators[pos];
	}

	void ParseCondition(string condition, bool notToken)
	{

		int best = -1;
		int bestPos = -1;

		for (int i = 0; i < validDisplayOperators.Length; i++)
		{

			string strOperator = validDisplayOperators[i];
			int pos = condition.ToUpper().IndexOf(strOperator);

			// A match at position zero is ignored, and a tie keeps the earlier index, so in "a >=
			// 5" the ">=" beats ">" at the same position.
			if (pos > 0 && (best < 0 || pos < bestPos))
			{
				best = i;
				bestPos = pos;
			}
		}

		// If no operator is found, all three properties keep their initial values.
		if (best >= 0)
		{
			string strOperator = validDisplayOperators[best];
			int pos = bestPos;
			_condition = ckey(condition.Substring(0, pos).Trim());
			_value = removeAttachedDelimiters(condition.Substring(pos + strOperator.Length, condition.Length - pos - strOperator.Length).Trim());
			_logicOperator = getActOp(best, notToken);
			return;
		}
	}

	string ckey(String inString)
	{
		if (inString[0] != '[' || inString[inString.Length - 1] != ']')
			inString = "[" + inString + "]";

		return inString;
	}

	string removeAttachedDelimiters(string val)
	{
		char[] dels ={ '\'', '#' };

		foreach (char d in dels)
		{
			if (val.Length > 1 && (val[0] == d && val[val.Length - 1] == d))
			{
				val = val.Substring(1, val.Length - 2);
				break;
			}
		}

		return val;
	}

}
