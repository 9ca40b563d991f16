/*
 * Defines backup-command WITH keywords and a static KeywordGroupLookup over most of them. Every
 * keyword listed in a group becomes a key mapping to that group object, so keywords that share a
 * group resolve to the same instance. COMPRESSION and SQLCOMPRESSION share one, as do FILECOUNT,
 * THREADCOUNT and THREADS. Each group carries one flag, and only the COPYTO and MIRRORFILE groups
 * set it to false. The four COPYTO_HOSTED constants belong to no group, so the lookup has no entry
 * for them.
 */
namespace ZalriLio.SQLBackup.Engine.Commands.TSQL.Keywords
{
    internal class BackupCommandWithKeywords
    {
        #region Keywords

        public const string COMPRESSION = "COMPRESSION";
        public const string SQLCOMPRESSION = "SQLCOMPRESSION";
        public const string COPYTO = "COPYTO";
        public const string FILECOUNT = "FILECOUNT";
        public const string THREADCOUNT = "THREADCOUNT";
        public const string THREADS = "THREADS";
        public const string INIT = "INIT";
        public const string KEYSIZE = "KEYSIZE";
        public const string MAXDATABLOCK = "MAXDATABLOCK";
        public const string VERIFY = "VERIFY";
        public const string MIRRORFILE = "MIRRORFILE";
        public const string DIFFERENTIAL = "DIFFERENTIAL";
        public const string NO_TRUNCATE = "NO_TRUNCATE";
        public const string COPY_ONLY = "COPY_ONLY";
        public const string DESCRIPTION = "DESCRIPTION";
        public const string NAME = "NAME";
        public const string NOCOMPRESSWRITE = "NOCOMPRESSWRITE";
        public const string NOWRITE = "NOWRITE";
        public const string USESIMPLECOPY = "USESIMPLECOPY";
        public const string COPYTO_HOSTED = "COPYTO_HOSTED";
        /// <summary>
        /// The value is HOSTED_AZURE, without the COPYTO_ prefix in the constant's name. The folder
        /// and tags constants follow the same pattern.
        /// </summary>
        public const string COPYTO_HOSTED_AZURE = "HOSTED_AZURE";
        public const string COPYTO_HOSTED_FOLDER = "HOSTED_FOLDER";
        public const string COPYTO_HOSTED_TAGS = "HOSTED_TAGS";
        public const string FULLIFREQUIRED = "FULLIFREQUIRED";
        public const string CHECK_PREFERRED_AG_REPLICA = "CHECK_PREFERRED_AG_REPLICA";
        public const string SECONDARY_REPLICA_COPY_ONLY = "SECONDARY_REPLICA_COPY_ONLY";

        #endregion

        #region Keyword group hierarchy

        /// <summary>
        /// Built once during static initialization. The lookup adds each keyword with
        /// Dictionary.Add, so listing a keyword twice here would throw and make the type fail to
        /// initialize on first use. Keys compare case-sensitively.
        /// </summary>
        public static readonly KeywordGroupLookup KeywordGroupLookup = new KeywordGroupLookup(new[]
        {
            new KeywordGroup(true, new[]
            {
                COMPRESSION,
                SQLCOMPRESSION
            }),
            new KeywordGroup(false, new[]
            {
                COPYTO
            }),
            new KeywordGroup(true, new[]
            {
                FILECOUNT,
                THREADCOUNT,
                THREADS
            }),
            new KeywordGroup(true, new[]
            {
                INIT
            }),
            new KeywordGroup(true, new[]
            {
                KEYSIZE
            }),
            new KeywordGroup(true, new[]
            {
                MAXDATABLOCK
            }),
            new KeywordGroup(true, new[]
            {
                VERIFY
            }),
            new KeywordGroup(false, new[]
            {
                MIRRORFILE
            }),
            new KeywordGroup(true, new[]
            {
                DIFFERENTIAL
            }),
            new KeywordGroup(true, new[]
            {
                NO_TRUNCATE
            }),
            new KeywordGroup(true, new[]
            {
                COPY_ONLY
            }),
            new KeywordGroup(true, new[]
            {
                DESCRIPTION
            }),
            new KeywordGroup(true, new[]
            {
                NAME
            }),
            new KeywordGroup(true, new[]
            {
                NOCOMPRESSWRITE,
                NOWRITE
            }),
            new KeywordGroup(true, new[]
            {
                USESIMPLECOPY
            }),
            new KeywordGroup(true, new[]
            {
                FULLIFREQUIRED
            }),
            new KeywordGroup(true, new[]
            {
                CHECK_PREFERRED_AG_REPLICA
            }),
            new KeywordGroup(true, new[]
            {
                SECONDARY_REPLICA_COPY_ONLY
            })
        });

        #endregion
    }
}
