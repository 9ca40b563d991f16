/*
 * Holds a function, a parameter index and a start and an end caret position as read-only fields.
 * The fields are checked once in the constructor and compared by value in Equals.
 */
using System;
using ZalriLio.SqlPrompt.Engine.Candidates;

namespace ZalriLio.SqlPrompt.Engine
{
	public class ParameterPromptInfo
	{
		public readonly int ParameterIndex;
		public readonly IFunctionInfo FunctionInfo;
		public readonly CaretPosition Start;
		public readonly CaretPosition End;

		/// <summary>
		/// Rejects a null function and empty caret positions. Any int is accepted as the index,
		/// including negatives.
		/// </summary>
		internal ParameterPromptInfo(IFunctionInfo functionInfo, CaretPosition start, CaretPosition end, int paramIndex)
		{
			if (functionInfo == null)
			{
				throw new ArgumentNullException("candidate");
			}
			if (start.IsEmptyPosition)
			{
				throw new ArgumentOutOfRangeException("start");
			}
			if (end.IsEmptyPosition)
			{
				throw new ArgumentOutOfRangeException("end");
			}
			FunctionInfo = functionInfo;
			Start = start;
			End = end;
			ParameterIndex = paramIndex;
		}

		public override bool Equals(object obj)
		{
			var right = obj as ParameterPromptInfo;
			if (right == null)
			{
				return false;
			}
			// Value equality over the function, caret range and parameter index.
			if (!Equals(FunctionInfo, right.FunctionInfo) || Start != right.Start || End != right.End)
			{
				return false;
			}
			if (ParameterIndex != right.ParameterIndex)
			{
				return false;
			}
			return true;
		}

		public override int GetHashCode()
		{
			// FunctionInfo needs no null check because the constructor forbids null. Equal
			// instances match in all four parts, so the XOR agrees with Equals.
			return FunctionInfo.GetHashCode() ^ Start.GetHashCode() ^ End.GetHashCode() ^ ParameterIndex.GetHashCode();
		}
	}
}
