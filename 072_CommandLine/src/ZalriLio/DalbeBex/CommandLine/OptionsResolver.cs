using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Security.Permissions;
using ZalriLio.Shared.Utils.CommandLine;
using ZalriLio.DalbeBex.Engine;
using ZalriLio.SQLToolsCommandLine;

namespace ZalriLio.DalbeBex.CommandLine
{
    using Options = ZalriLio.DalbeBex.Engine.Options;
    using Parameters = ZalriLio.Shared.Utils.CommandLine.Parameters;

    /// <summary>
    /// Determines whether an option is an "extra" option type, i.e. an option that is not derived given *just* the ordinary level of support for boolean style options, i.e. /Backups, /Force etc.
    /// </summary>
    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey =
    "0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9")]
    public sealed class OptionsResolver : ZalriLio.SQLToolsCommandLine.OptionsResolver<Options>
    {
        // a dictionary for the extra options
        static readonly Dictionary<string, Options> extraOptions;

        static OptionsResolver()
        {
            // Extra option names are matched ignoring case.
            extraOptions = new Dictionary<string, Options>(StringComparer.InvariantCultureIgnoreCase);
            extraOptions.Add("IgnoreUsersPermissionsAndRoleMemberships", Options.IgnoreUsers);
            extraOptions.Add("NoTransactions", Options.NoTransactions);
        }

        #region IOptionsResolver Members

        /// <summary>
        /// Resolve the options given in the parameters with the default options supplied.
        /// </summary>
        /// <param name="parameters">The parameters on the command-line to interpret.</param>
        /// <param name="defaultOptions">The default options to use - before applying the relevent
        /// command-line parameters, work from this base set of options.</param>
        /// <returns>The options to use.</returns>
        public Options ResolveOptions(Parameters parameters, Options defaultOptions)
        {
            // The first delegate supplies the base options; the second supplies the value with no
            // flags set.
            return ResolveOptions(parameters, delegate() { return defaultOptions; }, delegate() { return default(Options); });
        }

        protected override void ResolveOption(string name, ref Options options)
        {
            Options extraOption;
            // Names from the table are tried first, then TryParse; a recognised option is OR-ed
            // in, so options only add flags.
            if(extraOptions.TryGetValue(name, out extraOption) || TryParse(name, out extraOption))
            {
                options |= extraOption;
                Logger.Verbose(string.Format(Strings.LogUseOption, name));
            }
            else
            {
                // fallback, this is an unrecognised option
                Logger.Debug(string.Format(Strings.WarnUnrecognised, name));
            }
        }

        #endregion
    }
}
