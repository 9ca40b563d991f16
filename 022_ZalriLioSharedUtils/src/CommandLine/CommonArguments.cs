/*
 * Gathers a set of argument names as public string constants. The protected constructor stops
 * direct instantiation but still allows subclassing.
 */
using System;
using System.Security.Permissions;

namespace ZalriLio.Shared.Utils.CommandLine
{
    /// <summary>
    /// This LinkDemand lets only immediate callers that carry the strong name with this public key
    /// link to the class.
    /// </summary>
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    public class CommonArguments
    {
        public const String HELP = "help";

        public const String HTML = "html";

        public const String QUIET = "quiet";

        public const String VERBOSE = "verbose";

        public const String ARGFILE = "argfile";

        public const String INCLUDE = "include";

        public const String EXCLUDE = "exclude";

        public const String OUT = "out";

        public const String OUTPUTWIDTH = "outputwidth";

        public const String FORCE = "force";

        public const String EXECUTIONTIME = "executiontime";

        protected CommonArguments(){}
    }     
}
