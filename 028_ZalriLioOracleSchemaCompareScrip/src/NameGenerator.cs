/*
 * Produces unique temporary object names of the form prefix + random number + "_" + running
 * counter, where the random number is fixed once per process. RandomFunc can be replaced, and
 * ResetRandomFunc restores the default.
 */
using System;

namespace ZalriLio.Oracle.SchemaCompare.Scripters
{
    public static class NameGenerator
    {
        private static readonly int s_RandomPrefix = new Random().Next();

        public static Func<string, string> RandomFunc { get; set; }

        /// <summary>
        /// The counter is shared by both generators, so with random value 42 two calls give RG_42_0
        /// and then RG_TEMP_42_1.
        /// </summary>
        private static int s_ObjectNumber;
        static NameGenerator()
        {
            ResetRandomFunc();
        }

        public static string GenerateRandomTempName()
        {
            return RandomFunc("RG_TEMP_");
        }

        public static string GenerateTempName()
        {
            return RandomFunc("RG_");
        }

        public static void ResetRandomFunc()
        {
            RandomFunc = prefix => prefix + s_RandomPrefix.ToString() + "_" + s_ObjectNumber++.ToString();
        }
    }
}
