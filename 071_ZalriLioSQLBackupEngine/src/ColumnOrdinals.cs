/*
 * Names the zero-based column positions of stored-procedure result sets so that readers can index
 * columns by name instead of by number. Each nested class covers one result set, and each field's
 * value is the index of the column it names.
 */
namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// Serves only as a container for the nested classes and holds no instance state.
    /// </summary>
    internal class ColumnOrdinals
    {

        //
        // sp_help_job resultset
        //
        // Note: this MUST match the set, order and name exactly
        //
        internal class sp_help_job
        {
            /// <summary>
            /// Values run without gaps from 0 to 31, so this result set has 32 columns. Adding a
            /// column in the middle means renumbering every later field.
            /// </summary>
            internal static readonly int job_id                     = 00;
            internal static readonly int originating_server         = 01;
            internal static readonly int name                       = 02;
            internal static readonly int enabled                    = 03;
            internal static readonly int description                = 04;
            internal static readonly int start_step_id              = 05;
            internal static readonly int category                   = 06;
            internal static readonly int owner                      = 07;
            /// <summary>
            /// Leading zeros such as 08 and 09 are ordinary decimal literals in C#, which has no
            /// octal notation, so these equal 8 and 9.
            /// </summary>
            internal static readonly int notify_level_eventlog      = 08;
            internal static readonly int notify_level_email         = 09;
            internal static readonly int notify_level_netsend       = 10;
            internal static readonly int notify_level_page          = 11;
            internal static readonly int notify_email_operator      = 12;
            internal static readonly int notify_netsend_operator    = 13;
            internal static readonly int notify_page_operator       = 14;
            internal static readonly int delete_level               = 15;
            /// <summary>
            /// date_created is 16 here but 13 in sp_help_jobschedule.
            /// </summary>
            internal static readonly int date_created               = 16;
            internal static readonly int date_modified              = 17;
            internal static readonly int version_number             = 18;
            internal static readonly int last_run_date              = 19;
            internal static readonly int last_run_time              = 20;
            internal static readonly int last_run_outcome           = 21;
            internal static readonly int next_run_date              = 22;
            internal static readonly int next_run_time              = 23;
            internal static readonly int next_run_schedule_id       = 24;
            internal static readonly int current_execution_status   = 25;
            internal static readonly int current_execution_step     = 26;
            internal static readonly int current_retry_attemp       = 27;
            internal static readonly int has_step                   = 28;
            internal static readonly int has_schedule               = 29;
            internal static readonly int has_target                 = 30;
            internal static readonly int type                       = 31;
        }

        //
        // sp_help_jobstep resultset
        //
        // Note: this MUST match the set, order and name exactly
        //
        internal class sp_help_jobstep
        {
            /// <summary>
            /// Step ordinals run from 0 to 21, giving 22 columns. Names shared with sp_help_job sit
            /// at different positions, such as last_run_outcome at 17 here versus 21 there. Each
            /// field must therefore be taken from its own nested class.
            /// </summary>
            internal static readonly int step_id                    = 00;
            internal static readonly int step_name                  = 01;
            internal static readonly int subsystem                  = 02;
            internal static readonly int command                    = 03;
            internal static readonly int flags                      = 04;
            internal static readonly int cmdexec_success_code       = 05;
            internal static readonly int on_success_action          = 06;
            internal static readonly int on_success_step_id         = 07;
            internal static readonly int on_fail_action             = 08;
            internal static readonly int on_fail_step_id            = 09;
            internal static readonly int server                     = 10;
            internal static readonly int database_name              = 11;
            internal static readonly int database_user_name         = 12;
            internal static readonly int retry_attempts             = 13;
            internal static readonly int retry_interval             = 14;
            internal static readonly int os_run_priority            = 15;
            internal static readonly int output_file_name           = 16;
            internal static readonly int last_run_outcome           = 17;
            internal static readonly int last_run_duration          = 18;
            internal static readonly int last_run_retries           = 19;
            internal static readonly int last_run_date              = 20;
            internal static readonly int last_run_time              = 21;
        }

        //
        // sp_help_jobschedule resultset
        //
        // Note: this MUST match the set, order and name exactly
        //
        internal class sp_help_jobschedule
        {
            /// <summary>
            /// Schedule ordinals run from 0 to 16, giving 17 columns. enabled is 2 here but 3 in
            /// sp_help_job, and next_run_date is 15 here rather than 22.
            /// </summary>
            internal static readonly int schedule_id                = 00;
            internal static readonly int schedule_name              = 01;
            internal static readonly int enabled                    = 02;
            internal static readonly int freq_type                  = 03;
            internal static readonly int freq_interval              = 04;
            internal static readonly int freq_subday_type           = 05;
            internal static readonly int freq_subday_interval       = 06;
            internal static readonly int freq_relative_interval     = 07;
            internal static readonly int freq_recurrence_factor     = 08;
            internal static readonly int active_start_date          = 09;
            internal static readonly int active_end_date            = 10;
            internal static readonly int active_start_time          = 11;
            /// <summary>
            /// Start and end dates come before start and end times (9, 10, 11, 12), unlike the
            /// adjacent date-then-time pairs used for last_run in the other sets.
            /// </summary>
            internal static readonly int active_end_time            = 12;
            internal static readonly int date_created               = 13;
            internal static readonly int schedule_description       = 14;
            internal static readonly int next_run_date              = 15;
            internal static readonly int next_run_time              = 16;
        }

        //
        // usp.SqlBackupDir()
        //
        internal class sqbdir
        {
            /// <summary>
            /// Two separate column layouts share this class. drive, mb_free, label and type take 0
            /// to 3, and itemname, file, size and datemodified reuse 0 to 3.
            /// </summary>
            internal static readonly int drive              = 00;
            internal static readonly int mb_free            = 01;
            internal static readonly int label              = 02;
            internal static readonly int type               = 03;

            /// <summary>
            /// These overlap the drive group, so drive and itemname both address column 0. Which
            /// group applies depends on the result shape the caller is reading.
            /// </summary>
            internal static readonly int itemname           = 00;
            internal static readonly int file               = 01;
            internal static readonly int size               = 02;
            internal static readonly int datemodified       = 03;
        }
    
    }
}
