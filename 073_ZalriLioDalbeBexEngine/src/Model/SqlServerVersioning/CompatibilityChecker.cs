/*
 * Maps a server version, optionally lowered by the database's compatibility level, to an internal
 * edition name, and hands out three helpers for it: a feature checker, a DMV query text provider
 * and a system functions provider. The constructor resolves the name once. Features and
 * SystemFunctionsProvider are chosen from that name, while DmvQueryTextProvider is chosen from the
 * raw build number and Azure flag, so a lowered compatibility level affects the first two but not
 * the third. Each helper is created on first read, and the same instance is returned afterwards.
 */
namespace ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning
{
    using System.Collections.Generic;
    using System.Diagnostics.CodeAnalysis;
    using ZalriLio.DalbeBex.Engine.Registration.ModelFactory.Functions;
    using ZalriLio.DalbeBex.Engine.Registration.ReadFromSql;

    internal class CompatibilityChecker
    {
        /// <summary>
        /// Internal edition names that the feature sets and function providers are keyed on;
        /// AzureV12 stands for any version whose IsAzure flag is set.
        /// </summary>
        enum SqlVersionFriendlyName
        {
            SqlServer2005,
            SqlServer2008,
            SqlServer2008R2,
            SqlServer2012,
            SqlServer2012Sp1,
            SqlServer2014,
            SqlServer2016,
            SqlServer2017,
            AzureV12,
        };

        /// <summary>
        /// Kept for DmvQueryTextProvider, which reads the raw build rather than m_FriendlyName.
        /// </summary>
        private readonly SqlVersion m_Version;
        /// <summary>
        /// This field and the two after it start null and are filled on first access of their
        /// properties.
        /// </summary>
        private IFeatureChecker m_Features;
        private IDMVQueryTextProvider m_DmvQueryTextProvider;
        private ISystemFunctionsProvider m_SystemFunctionsProvider;
        /// <summary>
        /// Resolved once in the constructor and never changed afterwards.
        /// </summary>
        private readonly SqlVersionFriendlyName m_FriendlyName;

        /// <summary>
        /// When useCompatibilityLevel is set, a database compatibility level below the server's own
        /// level can lower the edition. The version must not be null, since GetFriendlyName reads
        /// its fields at once.
        /// </summary>
        public CompatibilityChecker(SqlVersion version, bool useCompatibilityLevel)
        {
            m_Version = version;
            m_FriendlyName = GetFriendlyName(version, useCompatibilityLevel);
        }

        public IFeatureChecker Features
        {
            get
            {
                // The set is the union of the edition's own set and every older edition's set, so
                // each newer edition inherits everything before it.
                if (m_Features == null)
                {
                    var features = new HashSet<Feature>();
                    switch (m_FriendlyName)
                    {
                        // SqlServer2005 is the only case that adds SqlServer2005OnlyFeatures, so a
                        // feature in that set is reported only for 2005.
                        case SqlVersionFriendlyName.SqlServer2005:
                            features.UnionWith(FeatureSets.SqlServer2005Features);
                            features.UnionWith(FeatureSets.SqlServer2005OnlyFeatures);
                            features.UnionWith(FeatureSets.SqlServerBaseFeatures);
                            break;
                        case SqlVersionFriendlyName.SqlServer2008:
                            features.UnionWith(FeatureSets.SqlServer2008Features);
                            features.UnionWith(FeatureSets.SqlServer2005Features);
                            features.UnionWith(FeatureSets.SqlServerBaseFeatures);
                            break;
                        case SqlVersionFriendlyName.SqlServer2008R2:
                            features.UnionWith(FeatureSets.SqlServer2008R2Features);
                            features.UnionWith(FeatureSets.SqlServer2008Features);
                            features.UnionWith(FeatureSets.SqlServer2005Features);
                            features.UnionWith(FeatureSets.SqlServerBaseFeatures);
                            break;
                        case SqlVersionFriendlyName.SqlServer2012:
                            features.UnionWith(FeatureSets.SqlServer2012Features);
                            features.UnionWith(FeatureSets.SqlServer2008R2Features);
                            features.UnionWith(FeatureSets.SqlServer2008Features);
                            features.UnionWith(FeatureSets.SqlServer2005Features);
                            features.UnionWith(FeatureSets.SqlServerBaseFeatures);
                            break;
                        case SqlVersionFriendlyName.SqlServer2012Sp1:
                            features.UnionWith(FeatureSets.SqlServer2012Sp1Features);
                            features.UnionWith(FeatureSets.SqlServer2012Features);
                            features.UnionWith(FeatureSets.SqlServer2008R2Features);
                            features.UnionWith(FeatureSets.SqlServer2008Features);
                            features.UnionWith(FeatureSets.SqlServer2005Features);
                            features.UnionWith(FeatureSets.SqlServerBaseFeatures);
                            break;
                        case SqlVersionFriendlyName.SqlServer2014:
                            features.UnionWith(FeatureSets.SqlServer2014Features);
                            features.UnionWith(FeatureSets.SqlServer2012Sp1Features);
                            features.UnionWith(FeatureSets.SqlServer2012Features);
                            features.UnionWith(FeatureSets.SqlServer2008R2Features);
                            features.UnionWith(FeatureSets.SqlServer2008Features);
                            features.UnionWith(FeatureSets.SqlServer2005Features);
                            features.UnionWith(FeatureSets.SqlServerBaseFeatures);
                            break;
                        case SqlVersionFriendlyName.SqlServer2016:
                            features.UnionWith(FeatureSets.SqlServer2016Features);
                            features.UnionWith(FeatureSets.SqlServer2014Features);
                            features.UnionWith(FeatureSets.SqlServer2012Sp1Features);
                            features.UnionWith(FeatureSets.SqlServer2012Features);
                            features.UnionWith(FeatureSets.SqlServer2008R2Features);
                            features.UnionWith(FeatureSets.SqlServer2008Features);
                            features.UnionWith(FeatureSets.SqlServer2005Features);
                            features.UnionWith(FeatureSets.SqlServerBaseFeatures);
                            break;
                        case SqlVersionFriendlyName.SqlServer2017:
                            features.UnionWith(FeatureSets.SqlServer2017Features);
                            features.UnionWith(FeatureSets.SqlServer2016Features);
                            features.UnionWith(FeatureSets.SqlServer2014Features);
                            features.UnionWith(FeatureSets.SqlServer2012Sp1Features);
                            features.UnionWith(FeatureSets.SqlServer2012Features);
                            features.UnionWith(FeatureSets.SqlServer2008R2Features);
                            features.UnionWith(FeatureSets.SqlServer2008Features);
                            features.UnionWith(FeatureSets.SqlServer2005Features);
                            features.UnionWith(FeatureSets.SqlServerBaseFeatures);
                            break;
                        // Azure takes only its own set, with no base or 2005 features, so
                        // SupportsFilegroups and SupportsServiceBroker, for example, are false
                        // there.
                        case SqlVersionFriendlyName.AzureV12:
                            features.UnionWith(FeatureSets.AzureV12Features);
                            break;
                    }

                    // Features copies the collected set into its own HashSet, so the local set is
                    // not shared.
                    m_Features = new Features(features);
                }
                return m_Features;
            }
        }

        public IDMVQueryTextProvider DmvQueryTextProvider
        {
            get
            {
                if (m_DmvQueryTextProvider == null)
                {
                    // Azure is checked first, so the build number is never read for it.
                    if (m_Version.IsAzure)
                    {
                        m_DmvQueryTextProvider = new DMVQueryTextProviderAzureV12();
                        return m_DmvQueryTextProvider;
                    }

                    // Keyed on the build's major number: 9 through 14 each have a provider. Any
                    // other major, above 14 or below 9, also gets the 2017 one.
                    switch (m_Version.Build.Major)
                    {
                        case 9:
                            m_DmvQueryTextProvider = new DMVQueryTextProvider2005();
                            break;
                        case 10:
                            // A minor below 50 means 2008, otherwise 2008R2: 10.0 gives 2008 and
                            // 10.50 gives 2008R2.
                            m_DmvQueryTextProvider = m_Version.Build.Minor < 50
                                                         ? (IDMVQueryTextProvider) new DMVQueryTextProvider2008()
                                                         : new DMVQueryTextProvider2008R2();
                            break;
                        case 11:
                            // The third build field splits 2012 from SP1: 11.0.2100 gives 2012 and
                            // 11.0.3000 gives SP1.
                            m_DmvQueryTextProvider = m_Version.Build.Build < 3000
                                                         ? (IDMVQueryTextProvider) new DMVQueryTextProvider2012()
                                                         : new DMVQueryTextProvider2012SP1();
                            break;
                        case 12:
                            m_DmvQueryTextProvider = new DMVQueryTextProvider2014();
                            break;
                        case 13:
                            m_DmvQueryTextProvider = new DMVQueryTextProvider2016();
                            break;
                        case 14:
                            m_DmvQueryTextProvider = new DMVQueryTextProvider2017();
                            break;
                        default:
                            m_DmvQueryTextProvider = new DMVQueryTextProvider2017();
                            break;
                    }
                }
                return m_DmvQueryTextProvider;
            }
        }

        public ISystemFunctionsProvider SystemFunctionsProvider
        {
            get
            {
                if (m_SystemFunctionsProvider == null)
                {
                    // Each provider wraps the previous one, forming a chain from 2005 up to 2017.
                    // All six are created on first access, though only one is kept.
                    var providerBase2005 = new SystemFunctionProvider2005();
                    var provider2008 = new SystemFunctionProvider2008(providerBase2005);
                    var provider2012 = new SystemFunctionProvider2012(provider2008);
                    var provider2014 = new SystemFunctionProvider2014(provider2012);
                    var provider2016 = new SystemFunctionProvider2016(provider2014);
                    var provider2017 = new SystemFunctionProvider2017(provider2016);

                    switch (m_FriendlyName)
                    {
                        // Default covers SqlServer2017 and AzureV12, which both get the 2017
                        // provider.
                        default:
                            m_SystemFunctionsProvider = provider2017;
                            break;
                        case SqlVersionFriendlyName.SqlServer2016:
                            m_SystemFunctionsProvider = provider2016;
                            break;
                        case SqlVersionFriendlyName.SqlServer2014:
                            m_SystemFunctionsProvider = provider2014;
                            break;
                        case SqlVersionFriendlyName.SqlServer2012:
                        // 2012 and its SP1 share a provider, as do 2008 and 2008R2 below.
                        case SqlVersionFriendlyName.SqlServer2012Sp1:
                            m_SystemFunctionsProvider = provider2012;
                            break;
                        case SqlVersionFriendlyName.SqlServer2008:
                        case SqlVersionFriendlyName.SqlServer2008R2:
                            m_SystemFunctionsProvider = provider2008;
                            break;
                        case SqlVersionFriendlyName.SqlServer2005:
                            m_SystemFunctionsProvider = providerBase2005;
                            break;

                    }
                }
                return m_SystemFunctionsProvider;
            }
        }
        
        /// <summary>
        /// Azure wins over everything. Next, when useCompatibilityLevel is set, a compatibility
        /// level below the server's own level decides the name. Otherwise the build's major number
        /// decides it.
        /// </summary>
        private SqlVersionFriendlyName GetFriendlyName(SqlVersion version, bool useCompatibilityLevel)
        {
            if (version.IsAzure)
            {
                return SqlVersionFriendlyName.AzureV12;
            }

            if(useCompatibilityLevel && CompatibilityLevelIsLowerThanVersion(version))
            {
                return GetFriendlyNameFromCompatibilityLevel(version.CompatibilityLevel);
            }

            // Majors not listed here, such as 14, anything above it, or anything below 9, fall to
            // SqlServer2017.
            switch (version.Build.Major)
            {
                case 13:
                    return SqlVersionFriendlyName.SqlServer2016;
                case 12:
                    return SqlVersionFriendlyName.SqlServer2014;
                case 11:
                    return version.Build.Build < 3000
                                     ? SqlVersionFriendlyName.SqlServer2012
                                     : SqlVersionFriendlyName.SqlServer2012Sp1;
                case 10:
                    return version.Build.Minor < 50
                                     ? SqlVersionFriendlyName.SqlServer2008
                                     : SqlVersionFriendlyName.SqlServer2008R2;
                case 9:
                    return SqlVersionFriendlyName.SqlServer2005;
                default:
                    return SqlVersionFriendlyName.SqlServer2017;
            }
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "1", Justification = "ToOwn - CS squiggly gumph")]
        private SqlVersionFriendlyName GetFriendlyNameFromCompatibilityLevel(int compatibilityLevel)
        {
            // Only 130, 120, 110, 100 and 90 are matched exactly. 110 maps to SqlServer2012Sp1 and
            // 100 to SqlServer2008R2, the later edition of each pair.
            switch (compatibilityLevel)
            {
                case 130:
                    return SqlVersionFriendlyName.SqlServer2016;
                case 120:
                    return SqlVersionFriendlyName.SqlServer2014;
                case 110:
                    return SqlVersionFriendlyName.SqlServer2012Sp1;
                case 100:
                    return SqlVersionFriendlyName.SqlServer2008R2;
                case 90:
                    return SqlVersionFriendlyName.SqlServer2005;
            }
            // Levels below 90 clamp to SqlServer2005; any other unmatched level, such as 140 or
            // 105, maps to SqlServer2017.
            if (compatibilityLevel < 90)
            {
                return SqlVersionFriendlyName.SqlServer2005;
            }
            return SqlVersionFriendlyName.SqlServer2017;
        }

        private bool CompatibilityLevelIsLowerThanVersion(SqlVersion version)
        {
            // True only when the database's level is strictly below the level tied to its server's
            // major number; an equal level leaves the build to decide.
            return version.CompatibilityLevel < ServerCompatibilityLevel(version.Build);
        }

        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0", Justification = "ToOwn - CS squiggly gumph")]
        private int ServerCompatibilityLevel(System.Version version)
        {
            // Majors 9 to 13 use their own well-known level; any other major, including 14, uses
            // the 2017 level.
            switch (version.Major)
            {
                case 9:
                    return WellKnownSqlVersions.SqlServer2005.CompatibilityLevel;
                case 10:
                    return WellKnownSqlVersions.SqlServer2008.CompatibilityLevel;
                case 11:
                    return WellKnownSqlVersions.SqlServer2012.CompatibilityLevel;
                case 12:
                    return WellKnownSqlVersions.SqlServer2014.CompatibilityLevel;
                case 13:
                    return WellKnownSqlVersions.SqlServer2016.CompatibilityLevel;
                default:
                    return WellKnownSqlVersions.SqlServer2017.CompatibilityLevel;
            }
        }

    }
}
