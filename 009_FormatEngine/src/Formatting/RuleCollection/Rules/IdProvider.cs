/*
 * Hands out sequential integer ids from a process-wide counter starting at zero.
 */
namespace Format.Engine.Formatting.RuleCollection.Rules
{
    static class IdProvider
    {
        private static int s_Counter = 0;

        public static int Next()
        {
            var id = s_Counter;
            s_Counter++;
            return id;
        }
    }
}
