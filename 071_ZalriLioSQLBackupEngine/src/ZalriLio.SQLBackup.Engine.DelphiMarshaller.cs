/*
 * Converts between the raw values the Delphi side of SQLBackup stores or returns and the engine's
 * .NET types. Day-count floats become DateTime, integer codes become license and encryption enums,
 * and one- and three-letter strings become backup types in both directions. Tagged error strings
 * are split into a source, a code and a text. Every method is static and keeps no state apart from
 * one shared precompiled regex, so the methods can be called in any order. Most unrecognised raw
 * input falls back to a default result (None, Unknown, "?", null, Encrypt256BitVersion5 or
 * ErrorSource.Unknown) instead of an exception.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace ZalriLio.SQLBackup.Engine
{
    /// <summary>
    /// This class is used for converting data to and from the format used by the SQLBackup delphi code
    /// </summary>
    public class DelphiMarshaller
    {
        /// <summary>
        /// Names for a few numeric SQLBackup error codes, the same kind of number ParseErrorMessage
        /// extracts from a &lt;SQBERROR&gt; tag.
        /// </summary>
        public enum SQLBackupErrorCode
        {
            FileNotFound = 560,
            ErrorReadingFile = 564,
            NotInLogDirectory = 566,
            SSAuthRestriction = 782,
            NotSysadmin = 784
        }

        /// <summary>
        /// Where a decoded error came from; Unknown is reported when a message carries neither a
        /// &lt;SQBERROR&gt; nor a &lt;WINERROR&gt; tag.
        /// </summary>
        public enum ErrorSource
        {
            Unknown,
            SQLBackup,
            Windows
        }

        /// <summary>
        /// These names serve both as group names inside the regex pattern and as the keys
        /// ParseErrorMessage reads groups by, so the pattern and the lookups stay in step when one
        /// is renamed.
        /// </summary>
        private const string c_CaptureSqbErrorCode = "SQBERROR";
        private const string c_CaptureSqbErrorText = "SQBERRORTEXT";
        private const string c_CaptureWinErrorCode = "WINERROR";
        /// <summary>
        /// IgnorePatternWhitespace lets the pattern span lines with # comments, and that whitespace
        /// and those comments are not matched. The pattern is unanchored, so a tag may appear
        /// anywhere in the message, and only the first match is used. Because '.' stops at a
        /// newline, the optional text runs from &lt;SQBERRORTEXT&gt; to the end of that line. For
        /// example, "&lt;SQBERROR&gt;564&lt;SQBERRORTEXT&gt;read failed" captures 564 and "read
        /// failed".
        /// </summary>
        private static readonly Regex s_MessageDecodeRegex = new Regex(@"
                    <SQBERROR>(?<" + c_CaptureSqbErrorCode + @">\d+)                # sqb error number
                        (?:<SQBERRORTEXT>(?<" + c_CaptureSqbErrorText + @">.+))?    # optional error text
                |
                    <WINERROR>(?<" + c_CaptureWinErrorCode + @">\d+)                # windows error number
            ", RegexOptions.IgnorePatternWhitespace);

        /// <summary>
        /// Reads a Delphi date-time float: the whole part counts days from the base date set below,
        /// and the fraction is the time of day, converted to whole seconds with sub-second parts
        /// dropped. Floor is used for the day part, so f = 2.5 gives two days after the base at
        /// 12:00 (0.5 × 86400 = 43200 s). For f = -1.25, days = -2 and the fraction is 0.75, which
        /// gives 18:00 two days before the base.
        /// </summary>
        public static DateTime MarshallToDateTime(float f)
        {
            DateTime date = new DateTime(1899, 12, 30);

            int days = (int)Math.Floor(f);
            // The fractional day is scaled by 86400 seconds; the product is never negative because
            // days is the floor of f.
            int seconds = (int)Math.Floor((f - days) * (24 * 60 * 60));

            // Inputs far outside DateTime's range make AddDays or AddSeconds throw, and the result
            // is then set to DateTime.MaxValue, for very negative inputs as well.
            try
            {
                date = date.AddDays(days);
                date = date.AddSeconds(seconds);
            }
            catch (ArgumentOutOfRangeException)
            {
                // gone overboard, no one is using this software after DateTime.Max.Year
                date = DateTime.MaxValue;
            }
            return date;
        }

        /// <summary>
        /// Maps the integer license code to a LicenseType; codes 5 and 7, and any value other than
        /// 0–4, 6 and 8, come back as None.
        /// </summary>
        public static LicenseType MarshallToLicenseType(int type)
        {
            switch (type)
            {
                case 0:
                    return LicenseType.Expired;
                case 1:
                    return LicenseType.Trial;
                case 2:
                    return LicenseType.Standard;
                case 3:
                    return LicenseType.Professional;
                case 4:
                    return LicenseType.Beta;
                case 8:
                    return LicenseType.ReadOnly;
                case 6:
                    return LicenseType.Lite;
                default:
                    return LicenseType.None;
            }
        }

        // Not using the Enum.Parse as we want to maintain compat
        public static BackupTypes RawBackupTypeToBackupTypes(string raw)
        {
            // Comparison is exact and case-sensitive, so "d" or " D" gives Unknown, and a null
            // input matches nothing and also yields Unknown. The codes mirror
            // BackupTypesToRawBackupType, so each known type survives a round trip.
            if (raw == "D")
                return BackupTypes.Full;
            else if (raw == "I")
                return BackupTypes.Differential;
            else if (raw == "L")
                return BackupTypes.TransactionLog;
            else if (raw == "F")
                return BackupTypes.FileGroup;
            else if (raw == "G")
                return BackupTypes.FileGroupDifferential;
            else if (raw == "P")
                return BackupTypes.Partial;
            else if (raw == "Q")
                return BackupTypes.PartialDifferential;
            else if (raw == "X_F")
                return BackupTypes.RestoreFileList;
            else if (raw == "X_H")
                return BackupTypes.RestoreHeader;
            else if (raw == "V")
                return BackupTypes.Verify;
            else if (raw == "X_C")
                return BackupTypes.Convert;
            else
                return BackupTypes.Unknown;
        }

        /// <summary>
        /// Inverse of RawBackupTypeToBackupTypes; any other value, including Unknown, becomes "?",
        /// which maps back to Unknown.
        /// </summary>
        public static string BackupTypesToRawBackupType(BackupTypes type)
        {
            switch (type)
            {
                case BackupTypes.Full:
                    return "D";
                case BackupTypes.Differential:
                    return "I";
                case BackupTypes.TransactionLog:
                    return "L";
                case BackupTypes.FileGroup:
                    return "F";
                case BackupTypes.FileGroupDifferential:
                    return "G";
                case BackupTypes.Partial:
                    return "P";
                case BackupTypes.PartialDifferential:
                    return "Q";
                case BackupTypes.Verify:
                    return "V";
                case BackupTypes.RestoreFileList:
                    return "X_F";
                case BackupTypes.RestoreHeader:
                    return "X_H";
                case BackupTypes.Convert:
                    return "X_C";
                default:
                    return "?";
            }
        }
        /// <summary>
        /// Combines a process letter with a type letter. When the process is "B" or "R" and the
        /// type is one of D, I, L, F, G, P or Q, isBackup is true only for "B"; for example ("R",
        /// "L") gives a non-backup TransactionLog. Any other input falls through to the
        /// combined-string switch below.
        /// </summary>
        public static BackupType RawProcessTypeToBackupType(string process,string type)
        {
            bool isBackup = false;
            if (process == "B" || process == "R")
            {
                isBackup = (process == "B");
                switch (type)
                {
                    case "D":
                        return new BackupType(isBackup, BackupTypes.Full);
                    case "I":
                        return new BackupType(isBackup, BackupTypes.Differential);
                    case "L":
                        return new BackupType(isBackup, BackupTypes.TransactionLog);
                    case "F":
                        return new BackupType(isBackup, BackupTypes.FileGroup);
                    case "G":
                        return new BackupType(isBackup, BackupTypes.FileGroupDifferential);
                    case "P":
                        return new BackupType(isBackup, BackupTypes.Partial);
                    case "Q":
                        return new BackupType(isBackup, BackupTypes.PartialDifferential);
                    default:
                        break;
                }
            }

            // Concatenating the two strings selects the special operations, none of which are
            // backups; for example ("R", "V") becomes "RV" for Verify. Both "RH" and "RS" map to
            // RestoreFileList, not RestoreHeader. Pairs such as ("B", "V"), or an unknown process,
            // return null, so callers must check the result.
            switch (process + type)
            {
                case "RV":
                    return new BackupType(false, BackupTypes.Verify);
                case "RH":
                case "RS": //header or restore file list
                    return new BackupType(false, BackupTypes.RestoreFileList);
                case "CN":
                    return new BackupType(false, BackupTypes.Convert);
                default:
                    return null;
            }
        }
        /// <summary>
        /// Compares the raw integer against the RawActivityHistoryEncryption constants in turn; any
        /// value that matches none of the five checks is reported as Encrypt256BitVersion5.
        /// </summary>
        public static ActivityHistoryEncryption RawEncryptionToEncryption(int raw)
        {
            if (raw == RawActivityHistoryEncryption.None)
                return ActivityHistoryEncryption.None;
            if (raw == RawActivityHistoryEncryption.Encrypt128BitPreVersion5)
                return ActivityHistoryEncryption.Encrypt128BitPreVersion5;
            if (raw == RawActivityHistoryEncryption.Encrypt256BitVersion3)
                return ActivityHistoryEncryption.Encrypt256BitVersion3;
            if (raw == RawActivityHistoryEncryption.Encrypt256BitVersion4)
                return ActivityHistoryEncryption.Encrypt256BitVersion4;
            if (raw == RawActivityHistoryEncryption.Encrypt128BitVersion5)
                return ActivityHistoryEncryption.Encrypt128BitVersion5;
            return ActivityHistoryEncryption.Encrypt256BitVersion5;
        }

        /// <summary>
        /// Parses an error message into a source, error code and error text.
        /// </summary>
        /// <param name="errorMessage">full error message from SQLBackup's message decoder (ie SQBERROR or WINERROR)</param>
        /// <param name="errorSource">the source of the error</param>
        /// <param name="errorCode">the specific error code (windows errors are supported)</param>
        /// <param name="errorText">the error text</param>
        public static void ParseErrorMessage(string errorMessage, out ErrorSource errorSource, out int errorCode, out string errorText)
        {
            // With no match, every group reports Success as false, which sends control to the
            // Unknown branch. A null message makes Regex.Match throw ArgumentNullException.
            Match match = s_MessageDecodeRegex.Match(errorMessage);
            if (match.Groups[c_CaptureSqbErrorCode].Success)
            {
                errorSource = ErrorSource.SQLBackup;
                // The digits come from \d+, so conversion fails only when the number exceeds the
                // Int32 range, and the resulting OverflowException reaches the caller.
                errorCode = Convert.ToInt32(match.Groups[c_CaptureSqbErrorCode].Value);
                // A missing <SQBERRORTEXT> yields an empty string, never null.
                errorText = match.Groups[c_CaptureSqbErrorText].Success ? match.Groups[c_CaptureSqbErrorText].Value : "";
            }
            else if (match.Groups[c_CaptureWinErrorCode].Success)
            {
                errorSource = ErrorSource.Windows;
                errorCode = Convert.ToInt32(match.Groups[c_CaptureWinErrorCode].Value);
                // A Windows error carries no text in the message, so the text is looked up from
                // the system message table; a code the system cannot format gives an empty string.
                errorText = ErrorText.GetWindowsSystemErrorText((uint)errorCode);
            }
            else
            {
                // unable to decode the error message into a known source
                errorSource = ErrorSource.Unknown;
                // -1 marks an undecoded message, and the whole input is passed back as the text.
                errorCode = -1;
                errorText = errorMessage;
            }
        }        
    }
}
