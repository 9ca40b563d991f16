/*
 * Computes a 32-bit FNV-1a hash of a string. Null gives 0, and an empty string gives the offset
 * basis.
 */
namespace GraphLayout
{
	internal sealed class Fnv1aHash
	{
		internal static uint ComputeHash(string value)
		{
			uint result;
			if (value == null) {
				result = 0u;
			} else {
				result = 2166136261u;
				for (int i = 0; i < value.Length; i++) {
                    // Each UTF-16 char is XORed in as a whole value, not byte by byte. The
                    // multiplication wraps modulo 2^32.
                    result = (value[i] ^ result) * 16777619u;
                }
			}
			return result;
		}
	}
}
