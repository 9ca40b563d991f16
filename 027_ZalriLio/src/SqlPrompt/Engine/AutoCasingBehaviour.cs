namespace ZalriLio.SqlPrompt.Engine
{
	/// <summary>
	/// How the case of inserted text is adjusted.
	/// </summary>
	public enum AutoCasingBehaviour
	{
		/// <summary>
		/// None is 0, so an unset field means no case change.
		/// </summary>
		None = 0,
		ForceUpperCase = 1,
		ForceLowerCase = 2,
		ForceInitialCase = 3
	}
}
