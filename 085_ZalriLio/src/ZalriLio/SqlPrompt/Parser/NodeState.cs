/*
 * Packs a parse node's complete, expanded and error markers into bits of one integer, so each flag
 * property reads or sets only its own bit.
 */
using System;

namespace ZalriLio.SqlPrompt.Parser
{
    public class NodeState: IEquatable<NodeState>
    {
        private const int IsCompleteFlag = 1;
        private const int IsExpandedFlag = 2;
        private const int HasErrorsFlag = 8;

        private int _state;

        public bool IsComplete
        {
            get { return (_state & IsCompleteFlag) > 0; }
            // Setting true ORs the bit in and setting false masks it out, so with state 3,
            // IsComplete = false gives 3 & ~1 = 2 and IsExpanded stays set.
            set { _state = value ? _state | IsCompleteFlag : _state & ~IsCompleteFlag; }
        }

        public bool IsExpanded
        {
            get { return (_state & IsExpandedFlag) > 0; }
            set { _state = value ? _state | IsExpandedFlag : _state & ~IsExpandedFlag; }
        }

        public bool HasErrors
        {
            get { return (_state & HasErrorsFlag) > 0; }
            set { _state = value ? _state | HasErrorsFlag : _state & ~HasErrorsFlag; }
        }

        public bool Equals(NodeState other)
        {
            // Two states are equal when every flag bit matches.
            return other._state == _state;
        }
    }
}
