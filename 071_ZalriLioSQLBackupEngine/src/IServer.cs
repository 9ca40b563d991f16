/*
 * Describes one server instance to the rest of the engine: its names, cluster machines, databases,
 * file locations, hosted storage settings, version and host platform. Most properties are
 * read-only. The log location, backup file name and backup folder change through their own setter
 * methods, while the S3 storage class and custom endpoint are settable properties. IServerFactory
 * builds a Server from connection information.
 */
using System;
using System.Collections.Generic;
using ZalriLio.SQLBackup.Engine.HostedStorage;

namespace ZalriLio.SQLBackup.Engine
{
    public interface IServer
    {
        string Name { get; }
        string MachineName { get; }
        string InstanceName { get; }
        string ServerAddress { get; }
        string FullInstanceName { get; }
        bool IsCluster { get; }
        List<string> ClusterMachineNames { get; }
        IList<Database> Databases { get; }
        string LogFileLocation { get; }
        string BackupFileName { get; }
        string BackupFolder { get; }
        HostedStorageType HostedStorageType { get; }
        string HostedStorageS3BitBucket { get; }
        string HostedStorageS3StorageClass { get; set; }
        Version Version { get; }
        bool IsLocal { get; }
        TimeZoneInfo TimeZone { get; }
        ProcessorType ProcessorType { get; }
        WindowsVersion WindowsVersion { get; }
        DotNetVersion InstalledDotNetVersions { get; }
        bool IsS3CloudUploadClientAvailable { get; }
        string HostedStorageS3CustomEndpoint { get; set; }

        void SetLogFileLocation(string value);
        void SetBackupFileName(string value);
        void SetBackupFolder(string value);
        void UnLinkHostedStorageS3Bitbucket();
        void RefreshServerInformation();
        /// <summary>
        /// Reports both a numeric result and text output; as C# requires, the out parameter is
        /// assigned on every normal return.
        /// </summary>
        int S3Authenticate(S3Authentication s3Authentication, out string output);
    }

    public interface IServerFactory
    {
        /// <summary>
        /// Returns the concrete Server type rather than IServer.
        /// </summary>
        Server CreateServer(ConnectionInformation connectionInformation);
    }
}
