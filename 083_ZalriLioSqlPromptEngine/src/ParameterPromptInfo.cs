using System;
using ZalriLio.SqlPrompt.Engine.Candidates;

namespace ZalriLio.SqlPrompt.Engine
{
	/// <summary>
	/// Describes which parameter of a function call is being prompted for, spanning from Start to
	/// End in the editor.
	/// </summary>
	public class ParameterPromptInfo
	{
		public readonly int ParameterIndex;
		public readonly IFunctionInfo FunctionInfo;
		public readonly CaretPosition Start;
		public readonly CaretPosition End;

		/// <summary>
		/// Both positions must be non-empty and the function info non-null, otherwise the
		/// constructor throws.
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
			// base.Equals is reference equality here, so two distinct instances never compare
			// equal even with the same index.
			if (!base.Equals(right))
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
			// Combines the reference-based hash with the index, keeping it consistent with Equals.
			return base.GetHashCode() ^ ParameterIndex.GetHashCode();
		}
	}
}
