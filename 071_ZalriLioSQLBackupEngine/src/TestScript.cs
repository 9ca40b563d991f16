/*
 * Keeps a standalone SQL script that exercises a status_sort trigger on copylist. It creates
 * cut-down activityhistory and copylist tables and seeds backup ('B') and restore ('R') rows with
 * status_sort -1. It then defines the trigger, inserts copylist rows and selects the results
 * before dropping both tables.
 */
namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// The script is held only in a private constant.
    /// </summary>
    class TestScript
    {
        /// <summary>
        /// Traces: entry 1 gets two 'E' rows, giving s=2 and 100. Entry 2 gets ('S', 2), giving
        /// 125, then 'A', giving s=1 and 150. Entry 4 gets ('S', 0), giving 200, then retry 3,
        /// giving 125. Entry 3 has no copylist rows and keeps -1. Entries 10 to 13 carry error
        /// values but receive no copylist rows, so they also keep -1. The 'R' rows fail
        /// item_type='B' and are never updated.
        /// </summary>
        private const string testsql =
@"
-- This is a test script for the trigger to set status sort when inserting into copylist.

-- The activityhistory table has status_sort used to sort on for the activity history grid 
-- Also now (V6) used for the icon and text.

-- The rules are:
-- Failed back up           - status sort = 0
-- Success with warnings    - status sort = 100  (e.g. (log) copy failed or other warning )
-- Success network retries  - status sort = 125
-- Success pending log copy - status sort = 150
-- Sucess                   - status sort = 200

-- There are 2 tables that count seen below
-- A backup is failed if it has a max_error_no > 500 or max_sql_error_no > 0
-- A backup has warnings if  0 < max_error_no < 500
-- A non-log backup copy had retries if max_error_no = 147 (note specific subset of above)
-- A log backup has retries if any corresponding copylist entry has retrycount > 0
-- A log back has pending copies if any corresponding copylist entry has status 'A' or 'P'
--          ( 'A' is copying, 'P' is pending );
-- A log backup copy failed if any corresponding copylist entry has status 'E' or 'C'
--          ( 'E' is expired, 'C' is canceled. Not used in V6 )
-- A log backup with all entries 'S' is golden (as long as it has no other previous issue)

-- In Sql Backup the activity history status_sort is set when read from the server
-- based purely on on the max_(sql_)error_no columns.
-- After this the copylist table is read and only now do we need to patch up the status_sort


-- First create stuff

CREATE TABLE activityhistory
( 
max_error_no INTEGER,
max_sql_error_no INTEGER,
entry_id INTEGER,
status_sort INTEGER,
item_type CHAR
);

CREATE TABLE copylist
(
backup_id INTEGER,
status char,
retrycount INTEGER
);



-- Dummy data.  -1 used for status_sort here to see what values get changed later

INSERT INTO activityhistory VALUES ( 0, 1, 10, -1, 'B' );
INSERT INTO activityhistory VALUES ( 501, 0, 11, -1, 'B' );
INSERT INTO activityhistory VALUES ( 100, 0, 12, -1, 'B' );
INSERT INTO activityhistory VALUES ( 147, 0, 13, -1, 'B' );
INSERT INTO activityhistory VALUES ( 0, 0, 1, -1, 'B' );
INSERT INTO activityhistory VALUES ( 0, 0, 2, -1, 'B' );
INSERT INTO activityhistory VALUES ( 0, 0, 3, -1, 'B' );
INSERT INTO activityhistory VALUES ( 0, 0, 4, -1, 'B' );
INSERT INTO activityhistory VALUES ( 0, 0, 5, -1, 'B' );
INSERT INTO activityhistory VALUES ( 0, 0, 1, -1, 'R' );
INSERT INTO activityhistory VALUES ( 0, 0, 2, -1, 'R' );
INSERT INTO activityhistory VALUES ( 0, 0, 3, -1, 'R' );
INSERT INTO activityhistory VALUES ( 0, 0, 4, -1, 'R' );
INSERT INTO activityhistory VALUES ( 0, 0, 5, -1, 'R' );

-- The trigger!

-- Ignore the 2 inner selects for now - the update first looks to set the columns from the max* columns.
-- Note that a 147 warning means it was a normal backup (as otherwise that warning would not get there)
-- The innermost select reduces the copylist to a single row with 0,1 or 2 for status and max retrys.
-- The outer select then converts this to the correct status 

CREATE TRIGGER UpdateFilestat AFTER INSERT ON copylist FOR EACH ROW  
BEGIN
UPDATE activityhistory SET status_sort = CASE 
    WHEN max_error_no > 500 OR max_sql_error_no <> 0 THEN 0  -- Fail
    WHEN max_error_no = 147                          THEN 125 -- Warning (copy retries (therefore not log copy)
    WHEN max_error_no > 0                            THEN 100 -- Warning (not retries)
    ELSE ( SELECT CASE WHEN s=2 THEN 100 
				WHEN s=1 THEN 150 
				WHEN r <> 0 THEN 125 
				ELSE 200 END 
			FROM 
			(
				SELECT MAX( CASE status WHEN 'S' THEN 0 
									    WHEN 'A' THEN 1 
									    WHEN 'P' THEN 1
									    WHEN 'C' THEN 2
									    WHEN 'E' THEN 2 
									    ELSE 0 END ) s, 
					   MAX(retrycount) r 
				FROM copylist cl WHERE cl.backup_id = NEW.backup_id GROUP BY cl.backup_id 
			) as temp 
		  ) 
	END 
WHERE entry_id = NEW.backup_id AND item_type='B';
END;


-- tests!
INSERT INTO copylist VALUES ( 1, 'E', 5 );  -- Makes backup 1 a 100 (copy fail)
INSERT INTO copylist VALUES ( 1, 'E', 4 );  -- Makes backup 1 a 100 (copy fail) - logical noop
INSERT INTO copylist VALUES ( 2, 'S', 2 );  -- Makes backup 2 a 125 (Succes retries) 
INSERT INTO copylist VALUES ( 2, 'A', 2 );  -- Makes backup 2 a 150 (Copy pending)
INSERT INTO copylist VALUES ( 4, 'S', 0 );  -- Makes backup 4 a 200 (success)
INSERT INTO copylist VALUES ( 4, 'S', 3 );  -- Makes backup 4 a 125 (Succes retries) 
INSERT INTO copylist VALUES ( 5, 'S', 0 );  -- Makes backup 5 a 200 (success)
INSERT INTO copylist VALUES ( 5, 'S', 0 );  -- Makes backup 5 a 200 (success)

-- Note backup 3 should be unaltered.

SELECT * FROM activityhistory;

-- clean up
DROP TABLE copylist;
DROP TABLE activityhistory;
            ";
    }
}
