/*
 * Wraps a value into the range 0 to mod−1 even when it is negative: Mod(-1, 5) is 4, and Mod(-6,
 * 5) is 4.
 */
namespace ZalriLio.SQLPrompt.CommonUI.Utils
{
    internal static class MathsUtils
    {
        public static int Mod(int value, int mod)
        {
            if (value >= 0)
            {
                return value % mod;
            }
            else
            {
                return mod - 1 - (-value - 1) % mod;
            }
        }

    }
}
