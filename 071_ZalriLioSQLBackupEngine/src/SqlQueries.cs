/*
 * Holds the SQL text the engine runs against a server's msdb, through a master..sqbdata call, and
 * against a local SQLite store: table creation, column and trigger upgrades, reminder storage and
 * filtered reads. The msdb reads take a @dt cutoff and return only later rows. Triggers on
 * copylist and activityhistory recompute status_sort and the usesHostedStorage,
 * usesHostedAmazonStorage and usesNetworkCopy flags on each insert. The upgrade scripts recompute
 * the same columns over rows already stored.
 */
namespace ZalriLio.SQLBackup.Engine
{
    internal static class SqlQueries
    {
        /// <summary>
        /// Values for activityhistory.status_sort, ranked from error (0) through warning (100),
        /// retries (125) and copy pending (150) to OK (200). UpdateFilestat builds its CASE from
        /// these constants, while SQLITE_RedoStatusSortOnUpgrade writes the same numbers as
        /// literals.
        /// </summary>
        public const int c_StatusSortOk = 200;
        public const int c_StatusSortWarn = 100;
        public const int c_StatusSortRetries = 125;
        public const int c_StatusSortCopyPending = 150;
        public const int c_StatusSortError = 0;


        public static readonly string MSDB_GetEntriesCommand = 
            @"SELECT  backupset.backup_set_id,
backupset.backup_set_uuid,
backupset.backup_start_date,
backupset.backup_finish_date,
backupset.type,
backupset.database_name, 
backupset.backup_size,
backupset.user_name,
backupset.media_set_id,
backupset.name,
backupset.description,
backupmediafamily.logical_device_name 
FROM msdb..backupset AS backupset 
JOIN	
	( SELECT media_set_id,
		 logical_device_name 
	  FROM msdb..backupmediafamily 
	  WHERE ( ISNULL(logical_device_name, '') = '' 
              OR ( logical_device_name LIKE 'ZalriLio SQL Backup (4.%' )
              OR ( logical_device_name NOT LIKE 'ZalriLio SQL Backup (%' ) )
            AND physical_device_name NOT LIKE 'SQL%'
	  GROUP BY media_set_id, logical_device_name
	) backupmediafamily 
	ON backupmediafamily.media_set_id = backupset.media_set_id
WHERE backup_start_date > @dt";

        // Includes this product's and native restores, based off msdb..restorehistory
        public static readonly string MSDB_GetRestoreEntries =
            @"SELECT
    ri.*
FROM
    (
      SELECT DISTINCT
        restore_history_id
      FROM
        msdb..restorehistory AS restorehistory 
      LEFT JOIN msdb..backupset AS backupset
            ON restorehistory.backup_set_id = backupset.backup_set_id 
      LEFT JOIN msdb..backupmediafamily AS backupmediafamily
            ON backupset.media_set_id = backupmediafamily.media_set_id
      WHERE
        (backupmediafamily.logical_device_name IS NULL 
            OR ( logical_device_name LIKE 'ZalriLio SQL Backup (4.%' )
            OR ( backupmediafamily.logical_device_name NOT LIKE 'ZalriLio SQL Backup (%') )
	AND restorehistory.restore_date > @dt
    ) rh 
LEFT JOIN msdb..restorehistory AS ri
    ON ri.restore_history_id = rh.restore_history_id";

        /// <summary>
        /// The inner SELECT is itself a quoted argument to sqbdata, so the quotes around {0} are
        /// doubled. Its columns match, in order, the parameters of SQLITE_InsertCopyList.
        /// </summary>
        public static readonly string SQB_SelectFromCopyList =
            @"exec master..sqbdata 'SELECT id, backup_id, name, copyto, status, count, retrycount, created, lastattempt, lastupdated
FROM backupfiles_copylist
WHERE lastupdated > ''{0}''';";

        /// <summary>
        /// OR REPLACE turns a uniqueness conflict into delete-then-insert rather than an error.
        /// Each inserted row fires the AFTER INSERT triggers on copylist below, so the matching
        /// activityhistory row is re-sorted and re-flagged for every row.
        /// </summary>
        public static string SQLITE_InsertCopyList = @"
INSERT OR REPLACE INTO copylist( entry_id, backup_id,name,copyto,status,count,retrycount,created,lastattempt,lastupdated )
VALUES( @id, @backupid, @name, @copyto, @status, @count, @retrycount, @created, @lastattempt, @lastupdated );
";

        /// <summary>
        /// SQLite reads 'LIMIT {2} , {3}' as offset, then row count, so 40 and 20 return rows 41 to
        /// 60 of the filtered set.
        /// </summary>
        public static string SQLITE_ActivityHistoryWithFileStatusQuery =
            "select ah.* from activityhistory ah WHERE {0} {1}  LIMIT {2} , {3}";
		
		/// <summary>
		/// IF NOT EXISTS leaves an existing table as it is, and the ALTER TABLE scripts below add
		/// any columns it lacks. INTEGER_DATETIME and INT64 contain INT, so SQLite gives them
		/// integer affinity.
		/// </summary>
		public static string SQLITE_CreateActivityHistoryTable = @"
CREATE TABLE IF NOT EXISTS activityhistory (
	id INTEGER PRIMARY KEY AUTOINCREMENT,
	entry_id INTEGER,
	server VARCHAR(128),
	item_type VARCHAR(1),
	msdb_restore_history_id INTEGER,
	backup_set_uuid CHAR(38),
	start INTEGER_DATETIME,
	end INTEGER_DATETIME,
	backup_type VARCHAR(8),
	dbname VARCHAR(128),
	encryption INTEGER,
	compression_ratio REAL,
	compression_level INTEGER,
	duration INTEGER,
	size INT64,
	compressed_size INT64,
	speed REAL,
	threads INTEGER,
	file_count INTEGER,
	user_name VARCHAR(128),
	recovery_state INTEGER,
	server_identity INTEGER,
	database_identity INTEGER,
	max_error_no INTEGER DEFAULT 0,
	max_sql_error_no INTEGER DEFAULT 0,
	source INTEGER DEFAULT 0,
	verified INTEGER DEFAULT 0,       -- no longer used
	data_presort INTEGER DEFAULT 0,
	status_sort INTEGER DEFAULT 0,
	type_sort INTEGER DEFAULT 0,
	verified_sort INTEGER DEFAULT 0,  -- no longer used
    verification_types INTEGER DEFAULT 0,
    verification_failures INTEGER DEFAULT 0,
    usesHostedStorage INTEGER DEFAULT 0,
    usesNetworkCopy INTEGER DEFAULT 0,
    usesHostedAmazonStorage INTEGER DEFAULT 0
);";

        /// <summary>
        /// CASE takes the first WHEN that matches, so 147 is tested before &lt;= 500. For example,
        /// 147 gives 125, 300 gives 100, 600 gives 0, and any nonzero max_sql_error_no gives 0.
        /// Copylist state is not read here.
        /// </summary>
        public static string SQLITE_RedoStatusSortOnUpgrade = @"
UPDATE activityhistory SET status_sort = CASE 
    WHEN max_error_no=0 AND max_sql_error_no=0     THEN 200     
    WHEN max_error_no = 147 AND max_sql_error_no=0 THEN 125
    WHEN max_error_no <= 500 AND max_sql_error_no=0 THEN 100
    ELSE 0 
END;";

        /// <summary>
        /// Removes 100 from the type_sort values that are above 100.
        /// </summary>
        public static string SQLITE_UpdateTypeSortOnUpgrade = @"UPDATE activityhistory SET type_sort = type_sort-100 where type_sort > 100;";

        /// <summary>
        /// The literal 2 is concatenated into the text. Rows with verified 1 or -1 get
        /// verification_types 2, and -1 rows also get verification_failures 2. SQLite rejects the
        /// ALTERs if the columns already exist.
        /// </summary>
        public static string SQLITE_ActivityHistory_UpdateVerifications = @"
ALTER TABLE activityhistory ADD COLUMN verification_types INTEGER DEFAULT 0;
ALTER TABLE activityhistory ADD COLUMN verification_failures INTEGER DEFAULT 0;
UPDATE activityhistory SET verification_types = "+ 2 +@" where verified IN (1,-1);
UPDATE activityhistory SET verification_failures = "+ 2 +@" where verified = -1;
";

        /// <summary>
        /// usesHostedStorage is set for any item type, but usesNetworkCopy only for 'B' rows, from
        /// a non-hosted copy target or a files row of type 'C' or 'F'.
        /// </summary>
        public static string SQLITE_ActivityHistory_AddHostedSorageAndNetworkColumns = @"
ALTER TABLE activityhistory ADD COLUMN usesHostedStorage INTEGER DEFAULT 0;
ALTER TABLE activityhistory ADD COLUMN usesNetworkCopy INTEGER DEFAULT 0;
UPDATE activityhistory SET usesHostedStorage = 1 where entry_id IN (SELECT backup_id from copylist WHERE copyto LIKE '(HostedStorage):%' group by backup_id);
UPDATE activityhistory SET usesNetworkCopy = 1 where item_type='B' AND entry_id IN (SELECT backup_id from copylist WHERE copyto NOT LIKE '(HostedStorage):%' group by backup_id);
UPDATE activityhistory SET usesNetworkCopy = 1 where item_type='B' AND entry_id IN (SELECT entry_id from files WHERE file_type IN ('C','F') group by entry_id);
";

        /// <summary>
        /// Runs after the hosted storage upgrade; it marks AWS S3 targets and recomputes network copy
        /// for S3 backups from targets that are neither hosted nor S3 and from 'C'/'F' files.
        /// </summary>
        public static string SQLITE_ActivityHistory_AddHostedAmazonStorage = @"
ALTER TABLE activityhistory ADD COLUMN usesHostedAmazonStorage INTEGER DEFAULT 0;
UPDATE activityhistory SET usesHostedAmazonStorage = 1 where entry_id IN (SELECT backup_id from copylist WHERE copyto LIKE '(AWS S3:%' group by backup_id);
UPDATE activityhistory SET usesNetworkCopy = 0 where item_type='B' AND entry_id IN (SELECT backup_id from copylist WHERE copyto LIKE '(AWS S3:%' group by backup_id);
UPDATE activityhistory SET usesNetworkCopy = 1 where item_type='B' AND entry_id IN (SELECT backup_id from copylist WHERE copyto NOT LIKE '(HostedStorage):%' AND copyto NOT LIKE '(AWS S3:%'  group by backup_id);
UPDATE activityhistory SET usesNetworkCopy = 1 where item_type='B' AND entry_id IN (SELECT entry_id from files WHERE file_type IN ('C','F') group by entry_id);
";

        /// <summary>
        /// Plain CREATE TABLE fails if either table exists. The tables are linked only by
        /// reminder_id, with no foreign key, so the removal scripts delete from both.
        /// </summary>
        public static string SQLITE_CreateRemindersTable = @"
CREATE TABLE reminders 
(
id INTEGER PRIMARY KEY,
database TEXT,
created_at TEXT
);

CREATE TABLE backup_jobs_for_reminders
(
id INTEGER PRIMARY KEY,
reminder_id INTEGER,
job_id TEXT
)
";

        public static string SQLITE_AddDatabaseColumnToRemindersTable = @"
ALTER TABLE reminders
ADD COLUMN database TEXT;
";

        /// <summary>
        /// Runs as one batch, so last_insert_rowid() returns the id just assigned to the new
        /// reminder on this connection.
        /// </summary>
        public static string SQLITE_CreateReminder = @"
INSERT INTO reminders (created_at, database)
VALUES (@created_at, @database);

SELECT last_insert_rowid();
";

        public static string SQLITE_AddJobToReminder = @"
INSERT INTO backup_jobs_for_reminders (reminder_id, job_id)
VALUES (@reminder_id, @job_id)
";

        /// <summary>
        /// An unknown id deletes nothing and raises no error.
        /// </summary>
        public static string SQLITE_RemoveReminder = @"
DELETE FROM reminders
WHERE id = @reminder_id;

DELETE FROM backup_jobs_for_reminders
WHERE reminder_id = @reminder_id;
";

        public static string SQLITE_RemoveAllReminders = @"
DELETE FROM reminders;

DELETE FROM backup_jobs_for_reminders;
";

        public static string SQLITE_GetAllReminders = @"
SELECT id, created_at
FROM reminders
";

        public static string SQLITE_QueryRemindersTable = @"
SELECT created_at, database 
FROM reminders
WHERE id = @id";

        public static string SQLITE_GetBackupJobsForReminder = @"
SELECT job_id
FROM backup_jobs_for_reminders
WHERE reminder_id = @reminder_id;
";


		/// <summary>
		/// The copyto test sits in the UPDATE's WHERE clause, so any other target updates nothing.
		/// This trigger only ever sets the flag to 1.
		/// </summary>
		public static string SQLITE_UpdateUsesHostedStorageTrigger = @"
CREATE TRIGGER UpdateUseHostedStorage AFTER INSERT ON copylist FOR EACH ROW  
BEGIN
    UPDATE activityhistory SET usesHostedStorage = 1 WHERE entry_id = NEW.backup_id AND NEW.copyto like '(HostedStorage):%';
END;";

		public static string SQLITE_UpdateUsesHostedAmazonStorageTrigger = @"
CREATE TRIGGER UpdateUseHostedAmazonStorage AFTER INSERT ON copylist FOR EACH ROW  
BEGIN
    UPDATE activityhistory SET usesHostedAmazonStorage = 1 WHERE entry_id = NEW.backup_id AND NEW.copyto like '(AWS S3:%';
END;";

        public static string SQLITE_CreateIndexFilesEntryId =
            @"CREATE INDEX files_entry_id ON files (entry_id)";

        /// <summary>
        /// The first trigger fires on activityhistory inserts and marks a 'B' row only if a 'C' or
        /// 'F' files row already exists for it. The second marks a 'B' row for any copy target that
        /// is neither hosted storage nor '(AWS S3:'.
        /// </summary>
        public static string SQLITE_UpdateUsesNetworkCopyTrigger = @"
CREATE TRIGGER UpdateUsesNetworkCopyNonLog AFTER INSERT ON activityhistory FOR EACH ROW  
BEGIN
    UPDATE activityhistory SET usesNetworkCopy = 1 WHERE entry_id = NEW.entry_id AND entry_id = (SELECT entry_id FROM files WHERE NEW.entry_id = entry_id and file_type IN ('C', 'F') LIMIT 1) AND item_type='B';
END;

CREATE TRIGGER UpdateUsesNetworkCopyLog AFTER INSERT ON copylist FOR EACH ROW  
BEGIN
    UPDATE activityhistory SET usesNetworkCopy = 1 WHERE entry_id = NEW.backup_id AND NEW.copyto NOT LIKE '(HostedStorage):%' AND NEW.copyto NOT LIKE '(AWS S3:%' AND item_type='B';
END;";

        /// <summary>
        /// Without IF EXISTS, this fails when either trigger is absent.
        /// </summary>
        public static string SQLITE_DropUsesNetworkCopyTrigger =
            "DROP TRIGGER UpdateUsesNetworkCopyNonLog;\r\nDROP TRIGGER UpdateUsesNetworkCopyLog;";

        public static string SQLITE_DropFileStatTrigger = "DROP TRIGGER UpdateFilestat;";

        /// <summary>
        /// The constants are concatenated in, with spaces and tabs separating each THEN value from
        /// the next WHEN. An error-free row folds all its copylist rows into s (2 for 'C'/'E', 1
        /// for 'A'/'P', otherwise 0), r (the largest retrycount) and c (the largest count). For
        /// example, ('S', 0, 1) plus ('P', 0, 1) gives s=1, so 150, and counts 1 and 2 give c=2, so
        /// 125.
        /// </summary>
        public static string SQLITE_UpdateFileStatTrigger = @"
CREATE TRIGGER UpdateFilestat AFTER INSERT ON copylist FOR EACH ROW  
BEGIN
UPDATE activityhistory SET status_sort = CASE 
     WHEN max_error_no > 500 OR max_sql_error_no <> 0 THEN " + c_StatusSortError + " " +
     @"WHEN max_error_no = 147                          THEN " + c_StatusSortRetries + " " +
     @"WHEN max_error_no > 0                            THEN " + c_StatusSortWarn + " " +
     @"ELSE ( SELECT CASE WHEN s=2 THEN " + c_StatusSortWarn + "\t" +
			@"WHEN s=1 THEN " + c_StatusSortCopyPending + "\t" +
			@"WHEN r <> 0 THEN " + c_StatusSortRetries + "\t" +
			@"WHEN c > 1 THEN " + c_StatusSortRetries + "\t" +
			@"ELSE " + c_StatusSortOk + @" END 
			FROM 
			(
				SELECT MAX( CASE status WHEN 'S' THEN 0 
									    WHEN 'A' THEN 1 
									    WHEN 'P' THEN 1
									    WHEN 'C' THEN 2
									    WHEN 'E' THEN 2 
									    ELSE 0 END ) s, 
					   MAX(retrycount) r, MAX(count) c
				FROM copylist cl WHERE cl.backup_id = NEW.backup_id GROUP BY cl.backup_id 
			) as temp 
		  ) 
	END 
WHERE entry_id = NEW.backup_id AND item_type='B';
END;";
    }
}
