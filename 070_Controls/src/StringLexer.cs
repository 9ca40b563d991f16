/// <summary>
/// Holds a private struct that pairs a fixed stringCharacter with a LexState; callers read both
/// through getters and only the state can change after construction.
/// </summary>
internal class StringLexer
{
    private struct StringLexState
    {
        private char stringCharacter;
        private LexState state;

        public StringLexState(char stringCharacter)
        {
            this.stringCharacter = stringCharacter;
            // Every constructed instance starts in LexState.InString.
            this.state = LexState.InString;
        }

        public LexState GetState()
        {
            return this.state;
        }

        public void SetState(LexState state)
        {
            this.state = state;
        }

        public char GetStringCharacter()
        {
            return this.stringCharacter;
        }
    }
}
