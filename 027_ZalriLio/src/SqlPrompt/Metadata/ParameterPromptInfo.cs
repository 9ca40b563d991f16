/*
 * Caret-based form of a parameter prompt: a function candidate, start and end caret positions and
 * a parameter index, held in readonly fields and compared by value.
 */
using System;

namespace ZalriLio.SqlPrompt.Metadata
{

    public class ParameterPromptInfo
    {
        public readonly int ParameterIndex;
        public readonly Metadata_Interfaces.IFunctionCandidate FunctionInfo;
        public readonly CaretPosition Start;
        public readonly CaretPosition End;
        
        /// <summary>
        /// The constructor is internal, so code outside this assembly gets instances through a
        /// route such as ConvertToCaretBased. A null function, or a start or end whose
        /// IsEmptyPosition is true, throws.
        /// </summary>
        internal ParameterPromptInfo(Metadata_Interfaces.IFunctionCandidate functionInfo, CaretPosition start, CaretPosition end, int paramIndex)
        {
            if (functionInfo == null)
            {
                throw new ArgumentNullException("functionInfo");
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

        /// <summary>
        /// Implementation of Equals to support NUnit comparisons.
        /// </summary>
        public override bool Equals(object obj)
        {
            var other = obj as ParameterPromptInfo;
            if (other == null)
            {
                return false;
            }

            // Value equality over the function, caret range and parameter index.
            if (!Equals(FunctionInfo, other.FunctionInfo) || !Start.Equals(other.Start) || !End.Equals(other.End))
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
            // Unlike the indexed variant, End is not weighted, so swapped Start and End values
            // hash alike; Equals still tells them apart, so this only affects how hashes spread.
            return FunctionInfo.GetHashCode() ^ Start.GetHashCode() ^ End.GetHashCode() ^ ParameterIndex.GetHashCode();
        }
    }
}
