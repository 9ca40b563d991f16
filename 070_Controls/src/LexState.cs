/// <summary>
/// The state StringLexer keeps for each quoted string; a new one starts InString.
/// </summary>
internal enum LexState
{
	InString
}
