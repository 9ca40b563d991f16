using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Text;
using System.Linq;
using ZalriLio.SQLBackup.Engine.Commands.Options;
using ZalriLio.SQLBackup.Engine.Properties;
using ZalriLio.SQLBackup.Engine.Restore;
using Path = System.IO.Path;

namespace ZalriLio.SQLBackup.Engine
{
    public class EngineUtilities
    {
        /// <summary>
        /// Win32 shlwapi imports. CharSet.Auto marshals the strings as Unicode on NT-based Windows.
        /// </summary>
        [DllImport("shlwapi.dll", CharSet = CharSet.Auto)]
        public static extern bool PathIsPrefix([MarshalAs(UnmanagedType.LPTStr)] string pszPrefix,
                                               [MarshalAs(UnmanagedType.LPTStr)] string pszPath);

        [DllImport("shlwapi.dll", CharSet = CharSet.Auto)]
        public static extern bool PathIsUNC([MarshalAs(UnmanagedType.LPTStr)] string pszPath);

        [DllImport("shlwapi.dll", CharSet = CharSet.Auto)]
        public static extern bool PathIsUNCServer([MarshalAs(UnmanagedType.LPTStr)] string pszPath);

        [DllImport("shlwapi.dll", CharSet = CharSet.Auto)]
        public static extern bool PathIsUNCServerShare([MarshalAs(UnmanagedType.LPTStr)] string pszPath);

        /// <summary>
        /// Builds a four-part Version from the file's version resource. Any failure, such as a file
        /// that does not exist, yields null instead of an exception.
        /// </summary>
        public static Version GetFileVersion(string fileName)
        {
            try
            {
                FileVersionInfo vi = FileVersionInfo.GetVersionInfo(fileName);
                return new Version(vi.FileMajorPart, vi.FileMinorPart, vi.FileBuildPart, vi.FilePrivatePart);
            }
            catch (Exception)
            {
                return null;
            }
        }

        public static readonly string StandardObfuscationKey = "OBFUSCATION_KEY_PLACEHOLDER";
        public static readonly string ObfuscatedParameterPrefix = "ENC!!";


        /// <summary>
        /// Example: \\host\share\dir splits into host, share and dir, giving sharePath
        /// \\host\share. A bare \\host, or an empty host or share segment, returns false with all
        /// three outputs null. Both slash kinds separate segments.
        /// </summary>
        public static bool TryExtractUNCServerShareFromPath(string path, out string sharePath, out string hostName, out string shareName)
        {
            if (path.StartsWith(@"\\"))
            {
                var pathSections = path.Substring(@"\\".Length).Split(new[] { Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar });
                if (pathSections.Length >= 2)
                {
                    hostName = pathSections[0];
                    shareName = pathSections[1];
                    if (!string.IsNullOrEmpty(hostName) && !string.IsNullOrEmpty(shareName))
                    {
                        sharePath = string.Format(@"\\{0}\{1}", hostName, shareName);
                        return true;
                    }
                }
            }

            shareName = sharePath = hostName = null;
            return false;
        }

        /// <summary>
        /// Doubles single quotes so the text can sit inside a quoted SQL literal, for example it's
        /// becomes it''s. Null input throws.
        /// </summary>
        public static string EscapeSQLLiteral(string name)
        {
            return name.Replace("'", "''");
        }

        /// <summary>
        /// Escapes twice, for a literal nested inside another literal, so one single quote becomes
        /// four.
        /// </summary>
        public static string DoubleEscapeSQLLiteral(string name)
        {
            return EscapeSQLLiteral(EscapeSQLLiteral(name));
        }
        
        /// <summary>
        /// After the two-level quote escaping, also doubles double quotes.
        /// </summary>
        public static string EscapePassword(string password)
        {
            return DoubleEscapeSQLLiteral(password).Replace("\"", "\"\"");
        }

        /// <summary>
        /// Null input gives null output; otherwise each element is escaped in order.
        /// </summary>
        public static IList<string> EscapeSQLLiterals(IEnumerable<string> unescaped)
        {
            if (unescaped == null)
                return null;

            IList<string> escaped = new List<string>();
            foreach (string unEscapedString in unescaped)
            {
                escaped.Add(EscapeSQLLiteral(unEscapedString));
            }

            return escaped;
        }


        /// <summary>
        /// Reverses one level only, so four quotes become two.
        /// </summary>
        public static string UnescapeSQLLiteral(string name)
        {
            return name.Replace("''", "'");
        }

        /// <summary>
        /// Escapes quotes first and then doubles closing brackets, so the name can sit inside [...]
        /// that is itself inside a quoted literal. For example, a]b'c becomes a]]b''c.
        /// </summary>
        public static string EscapeDBName(string name)
        {
            return EscapeSQLLiteral(name).Replace("]", "]]");
        }

        public static IList<string> EscapeDBNames(IEnumerable<string> unescaped)
        {
            if (unescaped == null)
                return null;
            IList<string> escaped = new List<string>();
            foreach (string s in unescaped)
            {
                escaped.Add(EscapeDBName(s));
            }
            return escaped;
        }

        /// <summary>
        /// Copies the listed scheduling fields onto an existing target in place; this method sets
        /// nothing else on the target.
        /// </summary>
        public static void CloneSchedule(Schedule targetSchedule, Schedule sourceSchedule)
        {
            targetSchedule.ActiveEndDate = sourceSchedule.ActiveEndDate;
            targetSchedule.ActiveStartDate = sourceSchedule.ActiveStartDate;
            targetSchedule.Enabled = sourceSchedule.Enabled;
            targetSchedule.FreqInterval = sourceSchedule.FreqInterval;
            targetSchedule.FreqRecurranceFactor = sourceSchedule.FreqRecurranceFactor;
            targetSchedule.FreqRelativeInterval = sourceSchedule.FreqRelativeInterval;
            targetSchedule.FreqSubdayInterval = sourceSchedule.FreqSubdayInterval;
            targetSchedule.FreqSubdayType = sourceSchedule.FreqSubdayType;
            targetSchedule.FreqType = sourceSchedule.FreqType;
            targetSchedule.ScheduleName = sourceSchedule.ScheduleName;
        }

        /// <summary>
        /// Rotates each byte within its 8 bits by the current password byte plus the sum of all
        /// password bytes, and odd and even positions rotate in opposite directions. Running it
        /// with the same password and encrypt=false applies the opposite rotation at each position,
        /// which restores the input. Example with password {1, 2}: the sum is 3, so encrypting
        /// rotates byte 1 right by 4 (0x12 becomes 0x21) and byte 2 left by 5. Decoding rotates
        /// byte 1 left by 4 and byte 2 right by 5.
        /// </summary>
        internal static byte[] ObfuscateBytes(byte[] value, byte[] password, bool encrypt)
        {
            int passwordIndex = 1;
            int totalPasswordCharacter = 0;
            int rotateDirection = encrypt ? -1 : 1;
            int scrambleKey;

            for (int i = 1; i <= password.Length; i++)
            {
                totalPasswordCharacter = totalPasswordCharacter + (password[i - 1]);
            }

            List<byte> ab = new List<byte>();

            for (int i = 1; i <= value.Length; i++)
            {
                // With an empty password, the key is the 1-based position and the sum is zero, so
                // byte i rotates by i places modulo 8.
                if (password.Length == 0)
                {
                    scrambleKey = i;
                }
                else
                {
                    scrambleKey = password[passwordIndex - 1];
                }

                if ((i % 2) != 0)
                {
                    ab.Add(RotateBits2(value[i - 1], 0 - (rotateDirection * (scrambleKey + totalPasswordCharacter))));
                }
                else
                {
                    ab.Add(RotateBits2(value[i - 1], rotateDirection * (scrambleKey + totalPasswordCharacter)));
                }

                // passwordIndex cycles from 1 to password.Length, so input longer than the
                // password reuses it from its start.
                passwordIndex = passwordIndex + 1;

                if (passwordIndex > password.Length)
                {
                    passwordIndex = 1;
                }
            }

            return ab.ToArray();

        }

        private static ushort MakeWord(byte low, byte high)
        {
            ushort ret = low;
            ret = (ushort)((high << 8) | ret);
            return ret;
        }

        private static byte LowByte(ushort value)
        {
            return (byte)(value & 0xff);
        }

        private static byte HighByte(ushort value)
        {
            return (byte)(value >> 8);
        }

        /// <summary>
        /// Rotates one byte through a 16-bit word. Negative bits put the byte in the low half and
        /// shift left, positive bits put it in the high half and shift right, and OR-ing the two
        /// halves folds the spilled bits back in. C#'s % keeps the sign, so -13 becomes -5 and 13
        /// becomes 5. A multiple of 8 leaves the byte unchanged.
        /// </summary>
        private static byte RotateBits2(byte value, int bits)
        {
            bits %= 8;

            ushort w;
            if (bits < 0)
            {
                w = MakeWord(value, (byte)0);
                w <<= Math.Abs(bits);
            }
            else
            {
                w = MakeWord((byte)0, value);
                w >>= Math.Abs(bits);
            }

            w = (ushort)(LowByte(w) | HighByte(w));

            return (byte)(w & 0xff);
        }

        public static string ObfuscateAsciiString(string value, string password)
        {
            byte[] obfuscatedBytes = ObfuscateString(value, password);
            StringBuilder stringBuilder = new StringBuilder();

            for (int i = 0; i < obfuscatedBytes.Length; i++)
            {
                stringBuilder.Append((char) obfuscatedBytes[i]);
            }

            return stringBuilder.ToString();
        }

        public static string DeobfuscateAsciiString(string value, string password)
        {
            byte[] b = new byte[value.Length];
            for (int index = 0; index < value.Length; index++)
            {
                char ch = value[index];
                b[index] = (byte) ((ch <= 255) ? ch : 0);
            }

            return DeobfuscateBytes(b, password);
        }

        public static string ObfuscateAndBase64EncodeParameter(string value, string password)
        {
            return ObfuscatedParameterPrefix + ObfuscateAndBase64EncodeString(value, password);
        }

        public static string ObfuscateAndBase64EncodeString(string value, string password)
        {
            return Convert.ToBase64String(ObfuscateString(value, password));
        }

        /// <summary>
        /// Converts a string into a UTF8-encoded byte-array, obfuscates it with the given password, and returns the result
        /// This overload uses <see cref="EngineUtilities.ObfuscateBytes" /> to encrypt the bytes
        /// </summary>
        private static byte[] ObfuscateString(string value, string password)
        {
            UTF8Encoding utf8Encoding = new UTF8Encoding();

            byte[] bytes = utf8Encoding.GetBytes(value);
            byte[] passwordBytes = utf8Encoding.GetBytes(password);
            byte[] obfuscatedBytes = ObfuscateBytes(bytes, passwordBytes, true);

            return obfuscatedBytes;
        }
       
        public static string Base64DecodeAndDeobfuscateParameter(string value, string password)
        {
            // Values without the prefix are returned unchanged, so one call reads both plain and
            // scrambled parameters. The prefix check is case-sensitive.
            if (value.StartsWith(ObfuscatedParameterPrefix))
            {
                value = value.Substring(ObfuscatedParameterPrefix.Length);
                return Base64DecodeAndDeobfuscateString(value, password);
            }
            else
            {
                return value;
            }
        }

        public static string Base64DecodeAndDeobfuscateString(string value, string password)
        {
            // Convert.FromBase64String throws FormatException on invalid Base64.
            return DeobfuscateBytes(Convert.FromBase64String(value), password);
        }

        /// <summary>
        /// Deobfuscates a byte array, and returns the result, converted into a UTF8-encoded string
        /// This overload uses <see cref="EngineUtilities.ObfuscateBytes" /> to decrypt the bytes
        /// </summary>
        private static string DeobfuscateBytes(byte[] value, string password)
        {
            UTF8Encoding utf8Encoding = new UTF8Encoding();

            byte[] passwordBytes = utf8Encoding.GetBytes(password);
            byte[] deobfuscatedBytes = ObfuscateBytes(value, passwordBytes, false);

            // A wrong password can yield bytes that are not valid UTF-8; this UTF8Encoding
            // substitutes replacement characters rather than throwing.
            return utf8Encoding.GetString(deobfuscatedBytes);
        }

        public static bool VerifyAndUpgradeLocalDataCache(LocalDataCache.UpgradeType type,
            LocalDataCache.UpgradeDataAndProgressCallback progress)
        {
            return LocalDataCache.Cache.VerifyLocalDataCache(type, progress);
        }

        /// <summary>
        /// Creates the database with its name bracket-quoted, switches the connection to it, and
        /// then runs the Resources.SQL_CreateReportingDatabase script one batch at a time.
        /// </summary>
        public static void CreateReportingDatabase(Server server, string databaseName)
        {
            using (SqlConnection conn = server.GetConnection())
            {
                // Create the database itself;
                using (SqlCommand cmd = new SqlCommand("CREATE DATABASE [" + databaseName.Replace("]", "]]") + "]", conn))
                {
                    cmd.ExecuteNonQuery();
                }

                // Switch to the new database
                conn.ChangeDatabase(databaseName);

                // Create the objects inside it
                StringReader reader = new StringReader(Resources.SQL_CreateReportingDatabase);

                StringBuilder builder = new StringBuilder();
                try
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        // A line that is just GO, in any case and with surrounding spaces, ends a
                        // batch. GO is not T-SQL, so the lines gathered before it are sent as one
                        // command and the buffer starts again.
                        if (line.ToUpper().Trim() == "GO")
                        {
                            using (SqlCommand cmd = new SqlCommand(builder.ToString(), conn))
                            {
                                cmd.ExecuteNonQuery();
                            }

                            builder = new StringBuilder();
                        }
                        else
                        {
                            builder.AppendLine(line);
                        }
                    }
                }
                catch (EndOfStreamException)
                {
                    using (SqlCommand cmd = new SqlCommand(builder.ToString(), conn))
                    {
                        cmd.ExecuteNonQuery();
                    }
                }
            }
        }

        public static SqlConnection GetConnection(Server server)
        {
            return server.GetConnection();
        }

        public static string EncryptPassword(string password)
        {
            return Crypto.Encrypt(password);
        }

        /// <summary>
        /// Returns exactly one file group, named FileGroup1, holding one DatabaseFile per
        /// dictionary entry, with the key as display name and the value as file name. An empty
        /// dictionary gives a group with no files.
        /// </summary>
        public static IEnumerable<IFileGroupDescription> GetTemporaryFileGroup(Dictionary<string, string> names)
        {
            string fileGroupName = "FileGroup1";
            FileGroup fileGroup = new FileGroup();
            fileGroup.Name = fileGroupName;
            foreach (KeyValuePair<string, string> item in names)
            {
                DatabaseFile databaseFile = new DatabaseFile();
                databaseFile.FileName = item.Value;
                databaseFile.DisplayName = item.Key;
                fileGroup.AddFile(databaseFile);
            }

            List<IFileGroupDescription> ret = new List<IFileGroupDescription>();
            ret.Add(fileGroup);
            return ret;
        }


        public static IList<Database> GetSelectedDatabases(Server server, DatabaseSelection databaseSelection)
        {
            var result = new BindingList<Database>();
            // Name matching follows the server's case sensitivity: case-sensitive servers compare
            // with InvariantCulture, and the others ignore case. The result keeps the order of
            // server.Databases.
            var comparer = server.IsCaseSensitive ? StringComparer.InvariantCulture : StringComparer.InvariantCultureIgnoreCase;
            foreach (Database database in server.Databases)
            {
                if (databaseSelection.IsSelected(database.Name, comparer))
                {
                    result.Add(database);
                }
            }

            return result;
        }

        /// <summary>
        /// Uses the same filter as GetSelectedDatabases, but keeps the databases the selection
        /// references rather than the ones it selects.
        /// </summary>
        public static IList<Database> GetReferencedDatabases(Server server, DatabaseSelection databaseSelection)
        {
            var result = new BindingList<Database>();
            var comparer = server.IsCaseSensitive ? StringComparer.InvariantCulture : StringComparer.InvariantCultureIgnoreCase;
            foreach (Database database in server.Databases)
            {
                if (databaseSelection.IsReferenced(database.Name, comparer))
                {
                    result.Add(database);
                }
            }

            return result;
        }
    }
}
