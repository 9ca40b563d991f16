/*
 * Chooses a registry reader implementation. When caching is requested, the reader keeps each
 * opened key until it is disposed. Otherwise every query opens and closes its own key. The caller
 * owns the returned reader.
 */
namespace RegistryAccess
{
    using System.ComponentModel;
    using System.Security.Permissions;

    [StrongNameIdentityPermission(SecurityAction.LinkDemand, PublicKey="0x00240000048000009400000006020000002400005253413100040000010001008FC10F454406BF85568F958675567383EB344EF516BEC3937AAD9239B15EDF1EB663E2501CE211AB47FB6C26554697B487E8CDA6B2D662B42146417D62AA9C74C4719BC5910DB2659584ADC4F07F0687744B038085B76CC6336A7108738CCFD0AABE44760EC94C8DFD29009FC2DEF78455CE1920A2A5696D108734386CE04AD9"), EditorBrowsable(EditorBrowsableState.Never)]
    internal class RegistryReaderFactory
    {
        /// <summary>
        /// The private constructor allows no instances, so Create is the only entry point.
        /// </summary>
        private RegistryReaderFactory()
        {
        }

        public static IRegistryReader Create(bool cacheKeys)
        {
            if (!cacheKeys)
            {
                IRegistryReader reader = new RegistryReader();
                return reader;
            }
            return new RegistryKeyReader();
        }
    }
}
