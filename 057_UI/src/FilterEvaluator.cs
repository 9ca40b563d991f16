/*
 * Evaluates one filter condition against a cell value and folds results together with AND or OR,
 * so a result from EvaluateOperator can be chained through CombineLogical.
 */
using System;
using System.Collections;
using DevExpress.XtraGrid.Filter.Parser;

/// <summary>
/// Evaluation class for DevExpress column processing
/// </summary>
internal sealed class FilterEvaluator
{
	/// <summary>
	/// Any operator other than OR (case-insensitive) is treated as AND; e.g. (false, true, "or")
	/// gives true and (true, false, "and") gives false.
	/// </summary>
	public static bool CombineLogical(bool bState1, bool bState2, string bOperator)
	{
		if(bOperator.ToUpper() == "OR")
		{
			if(bState1 == false)
				return bState2;
			else
				return true;
		}
		else
		{
			if(bState1 == false)
				return false;
			else
				return bState2;
		}
	}

	public static bool EvaluateOperator(object data, string filterstring, ExpressionOperators expressionOperator)
	{
		bool state = false;
		if (expressionOperator == ExpressionOperators.IsNull)
		{
			// Null?
			return (data == null);
		}
		else if (expressionOperator == ExpressionOperators.NotIsNull)
		{
			// Not Null?
			return (data != null);
		}

		if (data == null)
			return false;

		// Convert to appropriate type
		object value = Convert.ChangeType(filterstring, data.GetType());

		// Compare to filter string
		int iCompareResult = Comparer.Default.Compare(data, value);
		// The filter text is converted to the data's runtime type before comparing; e.g. int data
		// 5 with "3" compares positive, so Greater and NotEqual are true.
		switch(expressionOperator)
		{
			case ExpressionOperators.Equal:
				state = (iCompareResult == 0);
				break;
			case ExpressionOperators.NotEqual:
				state = (iCompareResult != 0);
				break;
			case ExpressionOperators.Greater:
				state = (iCompareResult > 0);
				break;
			case ExpressionOperators.GreaterOrEqual:
				state = (iCompareResult >= 0);
				break;
			case ExpressionOperators.Less:
				state = (iCompareResult < 0);
				break;
			case ExpressionOperators.LessOrEqual:
				state = (iCompareResult <= 0);
				break;
			// Operators not handled above give false.
			default:
				break;
		}
		return state;
	}
}
