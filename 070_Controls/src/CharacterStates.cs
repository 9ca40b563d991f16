/// <summary>
/// Pairs a read-only character with a mutable ByteState, which starts as ByteState.Character when
/// the character is given.
/// </summary>
internal class CharacterStates
{
	private struct CharacterState
	{
		private char stringCharacter;
		private ByteState state;

		public char StringCharacter
		{
			get
			{
				return stringCharacter;
			}
		}
		public ByteState State
		{
			get
			{
				return state;
			}
			set
			{
				state = value;
			}
		}
		public CharacterState(char stringCharacter)
		{
			this.stringCharacter = stringCharacter;
			state = ByteState.Character;
		}
	}
}
