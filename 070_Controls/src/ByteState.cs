/// <summary>
/// The state CharacterStates keeps for each character; a new one starts as Character.
/// </summary>
internal enum ByteState
{
	Character
}
