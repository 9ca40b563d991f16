/*
 * Recovers text by subtracting one fixed offset from every character code, then interns the
 * result, so equal inputs share one string instance.
 */
namespace ZalriLio.Memory.Engine
{
	internal static class StringDecoder
	{
		internal static string Decode(string encoded)
		{
			char[] array = encoded.ToCharArray();
			int index = array.Length;
			while (index > 0)
			{
				index--;
				array[index] = (char)(array[index] - 5225);
			}
			return string.Intern(new string(array));
		}
	}
}
