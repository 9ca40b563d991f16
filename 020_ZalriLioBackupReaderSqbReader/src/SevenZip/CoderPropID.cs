/*
 * Gives each coder setting a fixed numeric identifier; the values fall in small groups from 0x400
 * to 0x490.
 */
namespace SevenZip {
	/// <summary>
	/// Defines coder properties
	/// </summary>
	public enum CoderPropID {
		DictionarySize = 0x400,
		UsedMemorySize = 0x401,
		Order = 0x402,
		PosStateBits = 0x440,
		LitContextBits = 0x441,
		LitPosBits = 0x442,
		NumFastBytes = 0x450,
		MatchFinder = 0x451,
		NumPasses = 0x460,
		Algorithm = 0x470,
		MultiThread = 0x480,
		EndMarker = 0x490
	};
}
