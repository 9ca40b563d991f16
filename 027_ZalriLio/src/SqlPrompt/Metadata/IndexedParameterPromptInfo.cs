/*
 * Records which parameter of a function candidate a prompt refers to, as an integer text span plus
 * a parameter index, with value equality; ConvertToCaretBased maps the span through a caller's
 * converter into a caret-based ParameterPromptInfo.
 */
using System;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;

namespace ZalriLio.SqlPrompt.Metadata
{
    public class IndexedParameterPromptInfo
    {
        public int ParameterIndex { get; }
        public IFunctionCandidate FunctionInfo { get; }
        public int Start { get; }
        public int End { get; }

        /// <summary>
        /// A null function or a negative start or end throws; paramIndex is stored unchecked, and
        /// start need not be at or before end.
        /// </summary>
        public IndexedParameterPromptInfo(IFunctionCandidate functionInfo, int start, int end, int paramIndex)
        {
            if (functionInfo == null)
            {
                throw new ArgumentNullException("functionInfo");
            }
            if (start < 0)
            {
                throw new ArgumentOutOfRangeException("start");
            }
            if (end < 0)
            {
                throw new ArgumentOutOfRangeException("end");
            }

            FunctionInfo = functionInfo;
            Start = start;
            End = end;
            ParameterIndex = paramIndex;
        }

        /// <summary>
        /// Implementation of Equals to support NUnit comparisons.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as IndexedParameterPromptInfo;
            if (other == null)
            {
                return false;
            }

            // Two instances are equal when function, span and index all match.
            if (!Equals(FunctionInfo, other.FunctionInfo) || Start != other.Start || End != other.End)
            {
                return false;
            }

            if (ParameterIndex != other.ParameterIndex)
            {
                return false;
            }

            return true;
        }

        public override int GetHashCode()
        {
            // End is multiplied by 31 because XOR is symmetric: without it, Start 2, End 5 and
            // Start 5, End 2 would hash alike.
            return FunctionInfo.GetHashCode() ^ Start.GetHashCode() ^ (End.GetHashCode() * 31) ^ ParameterIndex.GetHashCode();
        }

        public ParameterPromptInfo ConvertToCaretBased(Func<int, CaretPosition> converter)
        {
            // Start is converted before End; the ParameterPromptInfo constructor throws if either
            // result is an empty position.
            return new ParameterPromptInfo(FunctionInfo, converter.Invoke(Start), converter.Invoke(End), ParameterIndex);
        }
    }
}
