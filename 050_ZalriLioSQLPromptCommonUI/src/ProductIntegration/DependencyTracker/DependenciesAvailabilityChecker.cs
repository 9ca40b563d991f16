/*
 * Decides whether dependency tracking can be offered for a candidate. One boolean chain combines
 * the licence, the presence of the tracker executable, the candidate's kind, its schema and its
 * authentication type. The two private helpers log their findings at verbose level.
 */
using System;
using ZalriLio.SqlPrompt.Core.Licensing;
using ZalriLio.SqlPrompt.Logging;
using ZalriLio.SqlPrompt.Metadata.CandidateInterfaces;
using ZalriLio.SqlPrompt.Metadata.Engine;
using ZalriLio.SqlPrompt.Metadata.Metadata_Interfaces;
using ZalriLio.SqlPrompt.Shell.Api;

namespace ZalriLio.SQLPrompt.CommonUI.ProductIntegration.DependencyTracker
{
    internal sealed class DependenciesAvailabilityChecker : IDependenciesAvailabilityChecker
    {
        private readonly ILog _log;
        private readonly IDependencyTrackerLocator _dependencyTrackerLocator;
        private readonly ILicence _licence;

        public DependenciesAvailabilityChecker(ILog log, IDependencyTrackerLocator dependencyTrackerLocator, ILicence licence)
        {
            _log = log;
            _dependencyTrackerLocator = dependencyTrackerLocator;
            _licence = licence;
        }

        /// <summary>
        /// The &amp;&amp; chain short-circuits left to right. The licence check runs first, so the
        /// path lookup, which logs and checks for the file, runs only for licensed users. The
        /// schema and authentication checks run only for database objects that are neither built-in
        /// functions nor scripted tables.
        /// </summary>
        public bool CanGetDependencies(ICandidate candidate)
        {
            return _licence.IsFeatureEnabled(LicenseFeature.SqlDependencyTracker) &&
                !string.IsNullOrEmpty(_dependencyTrackerLocator.LocateExecutablePath()) &&
                candidate is IDbObject dbObject && 
                !(dbObject is IBuiltInFunctionCandidate) &&
                !(dbObject is IScriptedTableCandidate) &&
                !IsInSysSchema(candidate) &&
                IsSupportedAuthenticationType(candidate);
        }

        /// <summary>
        /// Walks OwnerCandidate upward to the nearest schema, giving up at a null owner or after 10
        /// steps. A view owned by schema SYS returns true because the name comparison ignores case.
        /// If the walk stops at the step limit on a non-schema owner, that owner's name is still
        /// compared.
        /// </summary>
        private bool IsInSysSchema(ICandidate candidate)
        {
            var ownerCandidate = candidate.OwnerCandidate;
            var nestedLevel = 0;
            while (!(ownerCandidate is ISchemaCandidate))
            {
                if (ownerCandidate == null || nestedLevel >= 10)
                {
                    break;
                }

                ownerCandidate = ownerCandidate.OwnerCandidate;
                nestedLevel += 1;
            }

            var isInSysSchema = ownerCandidate != null &&
                string.Equals(ownerCandidate.Name, "sys", StringComparison.InvariantCultureIgnoreCase);
            _log.Verbose($"[Product Integration][SQL Dependency Tracker check] is in schema: {isInSysSchema} ({ownerCandidate?.Name})");
            return isInSysSchema;
        }

        /// <summary>
        /// Only SQL password and Windows authentication are accepted, and every other
        /// authentication type makes the candidate ineligible. The result is logged together with
        /// the type's name.
        /// </summary>
        private bool IsSupportedAuthenticationType(ICandidate candidate)
        {
            var authenticationType = candidate.GetConnectionProperties().AuthenticationType;
            var supportedAuthenticationType = 
                authenticationType == AuthenticationType.SqlPassword ||
                authenticationType == AuthenticationType.WindowsAuthentication;
            
            _log.Verbose($"[Product Integration][SQL Dependency Tracker check] Is supported authentication type: {supportedAuthenticationType} ({authenticationType.Name})");

            return supportedAuthenticationType;
        }
    }
}
