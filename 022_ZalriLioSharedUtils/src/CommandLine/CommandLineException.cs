#if !NETSTANDARD2_0
using System.Runtime.Serialization;
using System.Security.Permissions;
#endif

namespace ZalriLio.Shared.Utils.CommandLine
{
	using System;
	
	/// <summary>
	/// Exception triggered when the user did not use the command line interface correctly.
	/// </summary>
#if !NETSTANDARD2_0
	[StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey = "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
	[Serializable]
#endif
	public class CommandLineException
		: Exception
	{
        public CommandLineException()
        { }
	    public CommandLineException(string message) : base (AdjustMessageIfNecessary(message))
	    {}

	    private static string AdjustMessageIfNecessary(string message)
	    {
            var suffix = GetMessageAdjustmentSuffix();

            return message + suffix;
	    }

        private static string GetMessageAdjustmentSuffix()
        {
            string offendingArg;

            if (!TryGetOffendingArg(out offendingArg))
                return "";

            return Environment.NewLine + Environment.NewLine + string.Format(Strings.WARN_WRONGLYESCAPEDQUOTE, offendingArg);
        }

        private static bool TryGetOffendingArg(out string value)
        {
            foreach (var arg in Environment.GetCommandLineArgs())
            {
                if (arg.Contains(@""" "))
                {
                    value = arg;
                    return true;
                }
            }

            value = null;
            return false;
        }

        public CommandLineException(string message, Exception innerException) : base(message, innerException)
		{
		}

#if !NETSTANDARD2_0
        protected CommandLineException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
#endif
	}
}
