/*
 * Turns a filter rule such as "NOT (A = 1 AND B = 2)" into a postfix list and the first two
 * comparisons it contains. The constructor collapses spaces, and NewParseRule splits the text into
 * operand and keyword tokens, wrapping each bare NOT operand in brackets. deferredEval then
 * converts the tokens to postfix with an operator stack; inside a NOT, operands gain a "!" prefix
 * and AND and OR trade places. Finally setComparisonLogic builds Head and RightTerm from the
 * operands around the first AND or OR.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DevExpress.XtraGrid.Filter.Parser;

internal sealed class FilterExpressionParser
{
	ArrayList stackILParsed = new ArrayList();
	ArrayList evalIL = new ArrayList();

	FilterComparison CPHead, CPCompare;
	bool _notToken;
	int _noIsNotVars;
	string[] arrOperators = new string[] { "NOT", "AND", "OR", "(", ")" };
	/// <summary>
	/// Brackets outrank AND and OR, so the popping loop in deferredEval stops at an open bracket,
	/// while AND and OR share a level and are applied left to right.
	/// </summary>
	int[] arrPrecedence = new int[] { 1, 1, 1, 2, 2 };
	string[] arrOpsAndNot = new string[] { "AND", "OR" };
	const string not = "!";
	public FilterExpressionParser(string rule)
	{
		NewParseRule(replaceUnmatchedStrings(rule));
	}

	#region Properties

	public ArrayList RuleIL
	{

		get
		{ 

			return evalIL;
		}

	}

	public FilterComparison Head
	{

		get { return CPHead; }

	}

	public FilterComparison RightTerm
	{

		get { return CPCompare; }

	}

	public bool NotExp
	{

		get { return _notToken; }

	}

	public int VarCount
	{
		get { return _noIsNotVars; }
	}
	#endregion
	#region ParseXXX

	private void NewParseRule(string rule)
	{
		string pToken = "";

		//Split into Verbs and Nouns
		for (int idx = 0; idx < rule.Length; idx++)
		{
			char c = rule[idx];
			pToken += c;
			String strOperator = ParseOperator(ref pToken);

			//A keyword only counts when no identifier character follows it
			if (strOperator != "" && char.IsLetter(strOperator[0]) && idx + 1 < rule.Length && (char.IsLetterOrDigit(rule[idx + 1]) || rule[idx + 1] == '_'))
			{
				// ParseOperator has already cut the keyword off pToken, so it is appended back,
				// keeping a name like ORDERS whole.
				pToken += strOperator;
				strOperator = "";
			}

			if (strOperator != "")
			{

				pToken = pToken.Trim();
				if (pToken != "")
				{
					stackILParsed.Add(pToken);
					pToken = "";
				}
				stackILParsed.Add(strOperator);

			}
		}

		//As above but pick up the last variable
		if (pToken != "")
			stackILParsed.Add(pToken.Trim());


		//Buffer NotVarsWith Brackets
		for (int i = 0; i < stackILParsed.Count; i++)
		{
			// NOT X becomes NOT ( X ): after "(" is inserted at i+1 the operand sits at i+2, so
			// ")" goes to i+3.
			if (stackILParsed[i].ToString() == arrOperators[0] && stackILParsed.Count - 1 > i && stackILParsed[i + 1].ToString() != "(")
			{
				stackILParsed.Insert(i + 1, "(");
				stackILParsed.Insert(i + 3, ")");
			}

		}

		//Build the IL
		deferredEval(stackILParsed);

	}

	public bool IsLogicalOperator(string strOp)
	{
		for (int i = 0; i < arrOpsAndNot.Length; i++)
		{
			if (strOp == arrOpsAndNot.GetValue(i).ToString())
				return true;
		}

		return false;
	}

	private int GetOpPrecedence(string strOp)
	{

		//Note, return -1 errors out of a search...
		for (int i = 0; i < arrOperators.Length; i++)
		{
			if (strOp == arrOperators.GetValue(i).ToString())
				return arrPrecedence[i];
		}

		return -1;
	}

	private void AddVar(string strOp, int noOfNots)
	{
		if (noOfNots % 2 != 0)
			strOp = not + strOp;

		evalIL.Add(strOp);
	}

	private void AddPopVar(System.Collections.ArrayList arrStack, string strOp, int noOfNots)
	{

		// if odd number of nots, switch the logic op:
		if (noOfNots % 2 != 0)
			strOp = (strOp == arrOpsAndNot[0] ? arrOpsAndNot[1] : arrOpsAndNot[0]);

		arrStack.Add(strOp);
	}

	private void AddPopVar(System.Collections.ArrayList arrStack)
	{

		string strOp = arrStack[arrStack.Count - 1].ToString();
		arrStack.RemoveAt(arrStack.Count - 1);
		evalIL.Add(strOp);
	}

	private void deferredEval(System.Collections.ArrayList arrParsedRule)
	{

		System.Collections.ArrayList arrStack = new System.Collections.ArrayList();

		// Example: the tokens NOT ( A AND B ) set the count to 1, emit !A, push AND swapped to OR
		// and emit !B. The ")" then drops the count to 0 and pops OR, giving !A !B OR.
		int noOfNots = 0;
		for (int pos = 0; pos < arrParsedRule.Count; pos++)
		{

			string strOp = arrParsedRule[pos].ToString();

			if (IsLogicalOperator(strOp))
			{

				while (arrStack.Count > 0 && GetOpPrecedence(strOp) >= GetOpPrecedence(arrStack[arrStack.Count - 1].ToString()))
				{
					AddPopVar(arrStack);
				}

				AddPopVar(arrStack, strOp, noOfNots);
			}
			else if (strOp == "(")
				arrStack.Add(strOp);
			else if (strOp == ")")
			{
				// A closing bracket ends one NOT scope, because each NOT has been given its own
				// bracket.
				if (noOfNots > 0)
					noOfNots--;

				while (arrStack[arrStack.Count - 1].ToString() != "(")
					AddPopVar(arrStack);

				arrStack.RemoveAt(arrStack.Count - 1);
			}
			else if (strOp == arrOperators[0])
				noOfNots++;
			else
			{
				AddVar(strOp, noOfNots);
			}

		}

		//Get out of Bracket situations
		if (arrStack.Count > 0 && !arrStack[0].Equals("(") && !arrStack[0].Equals(")"))
			evalIL.Add(arrStack[0]);

		setComparisonLogic();
	}
	#endregion

	void setComparisonLogic()
	{
		string strFirstBoolOperator = "";
		string strSecondBoolOperator = "";

		// For A B AND the loop records A, then B with A as its predecessor, and on reaching AND
		// swaps them, so Head is A and RightTerm is B. Without any AND or OR, Head is the last
		// entry and RightTerm the one before it.
		for (int i = 0; i < evalIL.Count; i++)
		{
			string s = evalIL[i].ToString();
			if (!IsLogicalOperator(s))
			{

				strFirstBoolOperator = s;

				if (i > 0)
					strSecondBoolOperator = evalIL[i - 1].ToString();

			}
			else
			{

				// NotExp is true only when the first logical operator is AND.
				_notToken = s == arrOpsAndNot[0] ? true : false;

				s = strFirstBoolOperator;
				strFirstBoolOperator = strSecondBoolOperator;
				strSecondBoolOperator = s;

				break;
			}
		}

		//Build Comparer Head
		SendToStream(ref CPHead, strFirstBoolOperator);
		SendToStream(ref CPCompare, strSecondBoolOperator);

	}

	public void ExtractTerm(ref FilterComparison iss, string strBoolOperator)
	{
		SendToStream(ref iss, strBoolOperator);
		// Strips the brackets that ckey in FilterComparison puts around the column name.
		iss.ColumnName = iss.ColumnName.Substring(1, iss.ColumnName.Length - 2);
	}

	private void SendToStream(ref FilterComparison iss, string strBoolOperator)
	{
		bool isNot = false;

		// Only terms longer than four characters are parsed and counted in VarCount, and shorter
		// ones leave iss as it was, possibly null. A leading "!" becomes the negation flag.
		if (strBoolOperator != null && strBoolOperator.Length > 4)
		{

			_noIsNotVars++;

			if (strBoolOperator[0].ToString() == not)
			{
				isNot = true;
				strBoolOperator = strBoolOperator.Substring(1, strBoolOperator.Length - 1);
			}
			iss = new FilterComparison(strBoolOperator, isNot);
		}
	}

	private String ParseOperator(ref String pToken)
	{
		String chkString = "IS NOT";
		String returnOp = "";

		// Keywords are looked for only outside square brackets and outside an open single-quoted
		// string.
		if (charCheck(pToken))
		{
			foreach (String s in arrOperators)
			{
				if (pToken.Length >= s.Length && s == pToken.Substring(pToken.Length - s.Length, s.Length).ToUpper())
				{
					//Check whether operator is isolated
					if ((s.Length != pToken.Length && pToken.Substring(pToken.Length - s.Length - 1, 1) == " ") || (s.Length == 1 || s.Length == pToken.Length))
					{

						//Check string isn't discounting the IS NOT for the IS
						if (pToken.Length >= chkString.Length && chkString == pToken.Substring(pToken.Length - chkString.Length, chkString.Length).ToUpper())
							continue;

						pToken = pToken.Substring(0, pToken.Length - s.Length);
						returnOp = s;
						break;
					}
				}
			}

		}

		return returnOp;
	}

	bool charCheck(String charString)
	{
		bool passed = true;

		if (charOccurance(charString, '[', ']') != 0)
			passed = false;

		if (charOccurance(charString, '\'', '\'') % 2 != 0)
			passed = false;

		return passed;
	}

	int charOccurance(string inString, char firstChr, char lastChr)
	{
		int returnVal = 0;

		// Counts firstChr up and lastChr down; when both are the quote character only the first
		// branch runs, giving a plain count.
		foreach (char c in inString)
		{
			if (c == firstChr)
				returnVal++;
			else if (c == lastChr)
				returnVal--;
		}

		return returnVal;

	}

	private string replaceUnmatchedStrings(string inStr)
	{
		// Runs of spaces shrink to one and the ends are trimmed, because ParseOperator expects
		// exactly one space before a keyword and matches "IS NOT" with a single space.
		bool lastIsSpace = false;
		string outStr = "";

		foreach (char c in inStr)
		{
			if (c == ' ')
			{
				if (!lastIsSpace)
				{
					lastIsSpace = true;
					outStr += c;
				}
			}
			else
			{
				lastIsSpace = false;
				outStr += c;
			}
		}

		return outStr.Trim();
	}
}
