/*
 * Remembers up to 10 recently used repositories as two parallel registry lists under
 * MostRecentlyUsedRepositories, matched by index: one holds scripts location XML and the other
 * migrations location XML. Reading zips the two lists, parses each pair through the SOC link and
 * drops pairs that fail to parse. Adding puts the new repo first, removes duplicates by scripts
 * XML, trims to 10 and rewrites both lists, so their indices stay aligned.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZalriLio.Compare.CommonUI.Shared.LoggingService;
using ZalriLio.Compare.CommonUI.Shared.Services;
using ZalriLio.Compare.CommonUI.Shared.Services.SOC;
using ZalriLio.SqlServer.SharedGUI.Extensions;
using ZalriLio.SqlServer.SharedGUI.Utils;

namespace ZalriLio.SqlServer.SharedGUI.Services.MRU
{
    public class SOCRepoMRUListerService : ISOCRepoMRUListerService
    {
        private readonly RegistryValuesList m_MigrationsRegistry;
        private readonly RegistryValuesList m_ScriptsRegistry;

        private readonly ISOCLinkService m_SOCLink;
        private readonly ILogger m_Logger;

        private readonly static int s_MruCount = 10;

        public SOCRepoMRUListerService(
            IApplicationDetailsService applicationDetails,
            ILoggingService loggingService,
            ISOCLinkBuilderService socLinkBuilder)
        {
            var registryBaseKey = applicationDetails.GetRegistryKey("MostRecentlyUsedRepositories");

            m_ScriptsRegistry = new RegistryValuesList(loggingService, s_MruCount, registryBaseKey, "Scripts{0}");
            m_MigrationsRegistry = new RegistryValuesList(loggingService, s_MruCount, registryBaseKey, "Migrations{0}");
            m_SOCLink = socLinkBuilder.BuildSOCLink().SOCLink;

            m_Logger = loggingService.GetLogger(nameof(SOCRepoMRUListerService));
        }

        public IEnumerable<SOCRepo> GetMostRecentlyUsedRepos()
        {
            // Without a SOC link nothing can be parsed and the list is empty, so a later
            // AddRecentlyUsedRepo stores only the new repo.
            if (m_SOCLink is null) return Array.Empty<SOCRepo>();

            // Zip stops at the shorter list, so a scripts entry with no migrations value at the
            // same index is not returned.
            return m_ScriptsRegistry.GetValues().Zip(m_MigrationsRegistry.GetValues(), ToSocRepo).Where(IsNotNull);
        }

        public void AddRecentlyUsedRepo(SOCRepo repo)
        {
            var mruList = GetMostRecentlyUsedRepos().ToList();
            mruList.Insert(0, repo);

            var validList = mruList.DistinctBy(x => x.Scripts.Xml)
                                   .Take(s_MruCount)
                                   .ToList();

            var scriptValues = validList.Select(x => x.Scripts.Xml);
            // A repo without migrations is stored as an empty string, which ToSocRepo reads back
            // as null migrations.
            var migrationValues = validList.Select(x => x.Migrations?.Xml ?? "");

            m_ScriptsRegistry.SetValues(scriptValues.ToList());
            m_MigrationsRegistry.SetValues(migrationValues.ToList());
        }

        private bool IsNotNull(SOCRepo x)
        {
            return x is object;
        }

        private SOCRepo ToSocRepo(string scriptsXml, string migXml)
        {
            try
            {
                if (string.IsNullOrWhiteSpace(migXml))
                    return new SOCRepo(m_SOCLink.ParseLocationXmlFragment(scriptsXml), null);

                return new SOCRepo(m_SOCLink.ParseLocationXmlFragment(scriptsXml), m_SOCLink.ParseMigrationsV1LocationXmlFragment(migXml));
            }
            catch (Exception ex)
            {
                // A parse failure is logged with both raw strings and becomes null, which
                // Where(IsNotNull) removes, so one bad pair does not hide the others.
                m_Logger.Error("Error while reading SOC xml from registry", ex);
                m_Logger.Debug("scriptsXml: " + scriptsXml);
                m_Logger.Debug("migXml: " + migXml);
                return null;
            }
        }
    }
}
