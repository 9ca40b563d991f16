using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Xunit;
using ZalriLio.SQLBackup.Engine;
using ZalriLio.SQLBackup.Engine.CommandLocation;
using ZalriLio.SQLBackup.Engine.Commands;
using ZalriLio.SQLBackup.Engine.Commands.Options;
using ZalriLio.SQLBackup.Engine.Commands.TSQL;
using ZalriLio.SQLBackup.Engine.Commands.TSQL.Errors;
using ZalriLio.SQLBackup.Engine.Functional;
using ZalriLio.SQLBackup.Engine.LocalDataCache;
using LicenceServerStandIn;
using Microsoft.Win32;

namespace Backend.Tests.Backup
{
    /// <summary>
    /// The backup engine (071) as a caller uses it: command text built and parsed back, commands
    /// found in a script, schedules and their collisions. No SQL Server is needed for these.
    /// </summary>
    public class BackupEngineTests
    {
        private static readonly Version ServerComponents = new Version(10, 0);

        [Fact]
        public void BackupAndRestoreCommandsAreBuiltAsTextAndParsedBack()
        {
            BackupCommandBuilder backup = new BackupCommandBuilder(BackupCommand.Default);
            backup.DatabaseSelectionBuilder.DatabaseNames = FList<string>.Empty.Cons("pubs");
            backup.DeviceSelectionBuilder.Disks = FList<string>.Empty.Cons(@"C:\Backups\pubs's.sqb");
            backup.Compression = 3;
            backup.Init = true;
            backup.EraseFiles = new EraseFilesPolicyCount(5, false);
            Assert.Empty(backup.ReportAndFixErrors(true));
            string text = CommandGenerator.GenerateCommandString(new BackupCommand(backup));
            Assert.Equal(@"BACKUP DATABASE [pubs] TO DISK = 'C:\Backups\pubs''s.sqb' WITH ERASEFILES_PRIMARY = 5b, COMPRESSION = 3, INIT", text);

            FList<ParseError> errors;
            BackupCommand parsed = (BackupCommand)CommandParser.ParseCommandString(text.ToLowerInvariant().Replace("pubs''s", "PUBS''s"), ServerComponents, out errors);
            Assert.True(errors.IsEmpty);
            Assert.Equal(new[] { "pubs" }, parsed.DatabaseSelection.DatabaseNames);
            Assert.Equal(@"c:\backups\PUBS's.sqb", parsed.DeviceSelection.Disks.Single());
            Assert.Equal(3, parsed.Compression);
            Assert.Equal(BackupTypes.Full, parsed.BackupType.Type);

            RestoreCommandBuilder restore = new RestoreCommandBuilder(RestoreCommand.Default);
            restore.IsLogCommand = true;
            restore.DatabaseSelectionBuilder.DatabaseNames = FList<string>.Empty.Cons("pubs");
            restore.DeviceSelectionBuilder.Disks = FList<string>.Empty.Cons(@"C:\Backups\pubs_log.sqb");
            string restoreText = CommandGenerator.GenerateStoredProcedureParameterString(new RestoreCommand(restore));
            Command restored = CommandParser.ParseStoredProcedureParameterString(restoreText, ServerComponents, out errors);
            Assert.True(errors.IsEmpty);
            Assert.IsType<RestoreCommand>(restored);
            Assert.Equal(BackupTypes.TransactionLog, restored.BackupType.Type);
        }

        [Fact]
        public void CommandTextMistakesAreReportedNotThrown()
        {
            FList<ParseError> errors;
            // An option the engine does not know: the command is still built, with the error listed.
            Command command = CommandParser.ParseCommandString("BACKUP DATABASE [pubs] TO DISK = 'x.sqb' WITH COMPRESSION = 3, SHINY", ServerComponents, out errors);
            Assert.NotNull(command);
            Assert.IsType<ParseErrorUnknownOption>(errors.Single());

            // A value out of range is fixed by the builder and reported.
            CommandParser.ParseCommandString("BACKUP DATABASE [pubs] TO DISK = 'x.sqb' WITH COMPRESSION = 9", ServerComponents, out errors);
            Assert.NotEmpty(errors);

            // Text that is no command at all gives no command and a syntax error.
            Assert.Null(CommandParser.ParseCommandString("BACKUP 'pubs", ServerComponents, out errors));
            Assert.IsType<ParseErrorSyntax>(errors.Single());
        }

        [Fact]
        public void BackupCommandsAreLocatedInsideAScript()
        {
            string script =
                "USE master\r\n" +
                "EXECUTE master..sqlbackup N'-SQL \"BACKUP DATABASE [pubs] TO DISK = ''C:\\Backups\\pubs.sqb'' WITH COMPRESSION = 2\"'\r\n" +
                "BACKUP LOG pubs TO DISK = 'C:\\Backups\\pubs.trn'\r\n";

            IList<LocatedCommand> located = CommandLocator.LocateCommands(script, ServerComponents);

            LocatedCommand sqlBackup = located.Single(l => !l.IsNative);
            Assert.True(sqlBackup.ParseErrors.IsEmpty);
            Assert.Equal(2, ((BackupCommand)sqlBackup.Command).Compression);
            Assert.StartsWith("N'-SQL", script.Substring(sqlBackup.OriginalPosition));
            Assert.Equal(BackupTypes.TransactionLog, located.Single(l => l.IsNative).Command.BackupType.Type);

            // A script that does not parse locates nothing.
            Assert.Empty(CommandLocator.LocateCommands("EXECUTE master..sqlbackup N'-SQL \"BACKUP", ServerComponents));
        }

        [Fact]
        public void DailySchedulesRunAtTheirTimesAndCollisionsAreFound()
        {
            Schedule nightly = Daily(new DateTime(2024, 3, 1, 23, 0, 0));
            Schedule early = Daily(new DateTime(2024, 3, 1, 23, 30, 0));

            Assert.Equal(
                new[] { new DateTime(2024, 3, 1, 23, 0, 0), new DateTime(2024, 3, 2, 23, 0, 0) },
                nightly.Occurrences[new DateTime(2024, 3, 1), new DateTime(2024, 3, 3)].ToArray());

            // A one-hour backup at 23:00 overlaps a half-hour one at 23:30 every day, for 30 minutes.
            object collisions = Collide(nightly, TimeSpan.FromHours(1), early, TimeSpan.FromMinutes(30), new DateTime(2024, 3, 1), new DateTime(2024, 3, 2));
            dynamic[] points = ((System.Collections.IEnumerable)collisions).Cast<dynamic>().ToArray();
            Assert.Equal(2, points.Length);
            Assert.Equal(new DateTime(2024, 3, 1, 23, 30, 0), (DateTime)points[0].StartTime);
            Assert.Equal(TimeSpan.FromMinutes(30), (TimeSpan)points[0].Duration);

            // Ten-minute runs at 23:00 and 23:30 never meet.
            Assert.Empty((System.Collections.IEnumerable)Collide(nightly, TimeSpan.FromMinutes(10), early, TimeSpan.FromMinutes(10), new DateTime(2024, 3, 1), new DateTime(2024, 3, 2)) as IEnumerable<object> ?? new object[0]);

            // A schedule read from a server (or sent to one) cannot be edited twice at once.
            Assert.Throws<SQLBackupInvalidStateException>(() => nightly.BeginEdit());
        }

        [Fact]
        public void ActivityHistoryRowsAreReadFromTheLocalCache()
        {
            string folder = Path.Combine(Path.GetTempPath(), "backup-cache-" + Guid.NewGuid().ToString("N"));
            string path = Path.Combine(folder, "localDataCache.dat");
            Directory.CreateDirectory(folder);
            try
            {
                using (LockedSqliteConnection connection = SQLiteUtilities.CreateConnection(path))
                {
                    connection.Open();
                    SqlQueries.SQLITE_CreateActivityHistoryTable.CreateCommand(connection).ExecuteNonQuery();
                    using (var insert = "INSERT INTO activityhistory (entry_id, server, item_type, start, backup_type, dbname) VALUES (@entry, @server, @type, @start, @backupType, @db)".CreateCommand(connection))
                    {
                        insert.Parameters.AddWithValue("@entry", 7);
                        insert.Parameters.AddWithValue("@server", "SQL1");
                        insert.Parameters.AddWithValue("@type", "B");
                        insert.Parameters.AddWithValue("@start", SQLMarshaller.MarshalDateTimeToLong(new DateTime(2024, 3, 1, 23, 0, 0)));
                        insert.Parameters.AddWithValue("@backupType", "L");
                        insert.Parameters.AddWithValue("@db", "pubs");
                        insert.ExecuteNonQuery();
                    }
                    using (var select = "SELECT * FROM activityhistory".CreateCommand(connection))
                    using (ActivityHistoryReader reader = new ActivityHistoryReader(select.ExecuteReader()))
                    {
                        Assert.True(reader.Read());
                        Assert.Equal("SQL1", reader.Server);
                        Assert.Equal("pubs", reader.DatabaseName);
                        Assert.Equal(new DateTime(2024, 3, 1, 23, 0, 0), reader.StartTime);
                        Assert.Equal(BackupTypes.TransactionLog, reader.BackupType.Type);
                        Assert.True(reader.IsBackup);
                        Assert.False(reader.UsesHostedAmazonStorage);
                    }
                }

                // A cache file of a version no upgrade starts from is refused, not changed.
                Assert.False(Cache.UpgradeDatabase(path, 3, new UpgradeDataAndProgressCallback(null), false));
            }
            finally
            {
                Directory.Delete(folder, true);
            }
        }

        [Fact]
        public void ActivatingAServerIsRefusedByTheLicenceServer()
        {
            int port;
            System.Net.Sockets.TcpListener probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            using (RefusingLicenceServer licenceServer = new RefusingLicenceServer("http://localhost:" + port + "/"))
            using (RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\ZalriLio\Licensing"))
            {
                key.SetValue("Activation server URL", licenceServer.Address + "Activation.asmx");
                try
                {
                    Exception refused = Assert.ThrowsAny<Exception>(() => ActivationHelper.GetActivationResponse("activation request"));
                    Assert.Contains(RefusingLicenceServer.RefusalMessage, refused.Message);
                    Assert.Equal(1, licenceServer.RequestsRefused);
                }
                finally
                {
                    key.DeleteValue("Activation server URL");
                }
            }

            // Activating a server first asks the server itself for its activation request; with no
            // SQL Server there, activation stops at the connection.
            using (Server server = new Server(new ConnectionInformation("localhost,1")))
            {
                Assert.ThrowsAny<Exception>(() => server.ActivateServer("123-456"));
            }
        }

        private static Schedule Daily(DateTime start)
        {
            Schedule schedule = new Schedule();
            schedule.FreqType = ScheduleFrequencyType.Daily;
            schedule.FreqInterval = 1;
            schedule.FreqSubdayType = ScheduleSubdayFrequencyType.AtTime;
            schedule.ActiveStartDate = start;
            schedule.ActiveEndDate = DateTime.MaxValue;
            return schedule;
        }

        // ScheduleCollision's one method is private and no class of the engine calls it yet.
        private static object Collide(Schedule one, TimeSpan oneLength, Schedule two, TimeSpan twoLength, DateTime start, DateTime end)
        {
            Type type = typeof(Schedule).Assembly.GetType("ZalriLio.SQLBackup.Engine.ScheduleCollision");
            MethodInfo collide = type.GetMethod("Collide", BindingFlags.NonPublic | BindingFlags.Instance);
            return collide.Invoke(Activator.CreateInstance(type, true), new object[] { one, oneLength, two, twoLength, start, end, "one", "two" });
        }

        [Fact]
        public void DisposingThePoolCompletesTheWorkItStillHolds()
        {
            using (System.Threading.ManualResetEvent release = new System.Threading.ManualResetEvent(false))
            {
                ConfigurableThreadPool pool = new ConfigurableThreadPool(1, true);
                Action wait = () => release.WaitOne();
                Action nothing = () => { };
                pool.BeginInvoke(wait);
                IAsyncResult waiting = pool.BeginInvoke(nothing);
                IAsyncResult queued = pool.BeginInvoke(nothing);
                System.Threading.Thread.Sleep(200);

                pool.Dispose();
                try
                {
                    // Work the pool will no longer run is completed, so nobody waits on it forever.
                    Assert.True(waiting.AsyncWaitHandle.WaitOne(5000, false));
                    Assert.True(queued.AsyncWaitHandle.WaitOne(5000, false));
                }
                finally
                {
                    release.Set();
                }
            }
        }

        [Fact]
        public void ASavedConnectionKeepsEncryptionWhenLoadedBack()
        {
            string file = Path.Combine(Path.GetTempPath(), "backup-connection-" + Guid.NewGuid().ToString("N") + ".xml");
            try
            {
                ConnectionInformation saved = new ConnectionInformation("SQL1");
                saved.EncryptCommunications = true;
                XmlPersistTarget.Save(file, saved);

                ConnectionInformation loaded = new ConnectionInformation("other");
                XmlPersistSource.Load(file, loaded);
                Assert.Equal("SQL1", loaded.ServerName);
                Assert.True(loaded.EncryptCommunications);
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
