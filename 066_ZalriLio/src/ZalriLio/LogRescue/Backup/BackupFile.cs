/*
 * Represents one backup file. It detects from header bytes whether the file is MTF or SQB, and for
 * SQB whether it is encrypted; for SQB files it runs an external converter to produce a temporary
 * extracted file. Callers must call Examine before reading the format properties, and each getter
 * runs a chain of Check guards that throw a specific exception when a precondition fails. Extract
 * starts the converter, and two background readers push its output lines into a queue shared under
 * lockObject. The calling thread parses those lines for progress and warnings and reports them
 * through Status, while CancelOperation sets a flag under the same lock to abort. Instances are
 * saved to and loaded from project XML, and equality is by file name.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Diagnostics;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Xml;
using ZalriLio.LogRescue.Engine;
using ZalriLio.LogRescue.Project;
using ZalriLio.LogRescue.Scripting;
using ZalriLio.Profiler.IO;
using ZalriLio.SQL.Shared;

namespace ZalriLio.LogRescue.Backup
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BackupFile : ICancellable, ICloneable
    {
        /// <summary>
        /// Four-byte signature compared with the start of the file in ExamineMTFOrSQB; its length
        /// is also the minimum file size checked there.
        /// </summary>
        private static readonly byte[] MTFMagic = {
                                                      (byte) 0x54, (byte) 0x41, (byte) 0x50,
                                                      (byte) 0x45
                                                  };

        /// <summary>
        /// Four-byte signature that ExamineSQBParams looks for at offset 508 of the first 512-byte
        /// block, and again at offset 1 to decide encryption.
        /// </summary>
        private static readonly byte[] SQBMagic = {
                                                      (byte) 0x53, (byte) 0x53, (byte) 0x42,
                                                      (byte) 0x45
                                                  };


        /// <summary>
        /// Matches whitespace followed by digits and a percent sign in a converter output line.
        /// </summary>
        private static readonly Regex PercentPattern
            = new Regex(@"\s[\d]+%");


        /// <summary>
        /// Signature of the stream-reader callback that Extract starts asynchronously once per
        /// output stream.
        /// </summary>
        private delegate void OutputReaderDelegate(StreamReader reader);


        /// <summary>
        /// Output lines written by the reader threads and drained by Extract, always under
        /// lockObject; a null entry marks the end of one stream.
        /// </summary>
        private Queue lines;
        /// <summary>
        /// Set by CancelOperation and read by the Extract wait loop, both under lockObject; reset
        /// when Extract finishes.
        /// </summary>
        private bool cancelling;
        private readonly object lockObject = new object();

        private string filename;
        /// <summary>
        /// Temporary output path from Extract; it stays null until an extraction completes.
        /// </summary>
        private string extractedFilename = null;
        private bool isExamined = false;
        private bool isMTF = false;
        /// <summary>
        /// Set only when Examine completes without throwing, whereas isExamined is set even when it
        /// throws.
        /// </summary>
        private bool isSuccessfullyExamined = false;
        private bool isSQB;
        private bool isEncrypted;
        private string password;
        private bool selected = true;
        /// <summary>
        /// Cleared once the user sets IsSelected or the file is loaded from XML, so automatic
        /// selection no longer overrides that choice.
        /// </summary>
        private bool canAutoSelect = true;
        private Exception lastError;
        private StatusEventHandler status;
        /// <summary>
        /// A non-null value marks a path reported by a server; PerformNetBIOSNameChanges may
        /// rewrite that path and then clear this field.
        /// </summary>
        private ConnectionProperties conn;


        /// <summary>
        /// Copies the path, the examination results, the password, the selection state and the
        /// connection; the extracted file name, last error and status handler start empty in the
        /// copy.
        /// </summary>
        public BackupFile(BackupFile source)
        {
            filename = source.filename;
            isExamined = source.isExamined;
            isSuccessfullyExamined = source.isSuccessfullyExamined;
            isMTF = source.isMTF;
            isSQB = source.isSQB;
            isEncrypted = source.isEncrypted;
            password = source.password;
            selected = source.selected;
            canAutoSelect = source.canAutoSelect;
            conn = source.conn;
        }


        /// <summary>
        /// Reads one BackupFile element, taking Filename, Password and IsSelected children in any
        /// order and skipping unknown elements until the closing tag. The password arrives as SQL
        /// binary text and is decoded through DesStringCipher as a Unicode string.
        /// </summary>
        internal static BackupFile ReadFromXml(XmlReader reader)
        {
            reader.ReadStartElement("BackupFile");
            BackupFile file = new BackupFile();
            while (XmlNodeType.EndElement != reader.NodeType)
            {
                switch (reader.NodeType)
                {
                    case XmlNodeType.Element:
                        switch (reader.Name)
                        {
                            case "Filename":
                                file.filename = reader.ReadElementString();
                                break;
                            case "Password":
                                file.password = DesStringCipher.Decrypt(SqlValueHelper.FromSQLBinary(reader.ReadElementString()), Encoding.Unicode);
                                break;
                            case "IsSelected":
                                // Any value other than exactly "yes" leaves the file unselected.
                                file.selected = "yes" == reader.ReadElementString();
                                break;
                            default:
                                reader.Skip();
                                break;
                        }
                        break;

                    // Whitespace, comments and other non-element nodes are stepped over one at a
                    // time.
                    default:
                        reader.Read();
                        break;
                }
            }
            reader.ReadEndElement();


            // as this was loaded from prefs and was previously manually
            // selected then don't auto-select this
            file.canAutoSelect = false;

            return file;
        }

        /// <summary>
        /// Mirror of ReadFromXml. The password is written only when the project allows saving
        /// passwords and one is set; otherwise the file loads back with a null password.
        /// </summary>
        internal void WriteToXml(RecoveryProject project, XmlWriter writer)
        {
            writer.WriteStartElement("BackupFile");

            writer.WriteElementString("Filename", filename);
            writer.WriteElementString("IsSelected", selected ? "yes" : "no");

            if (project.SaveBackupPasswords && password != null)
            {
                writer.WriteElementString("Password", SqlValueHelper.ToSQLBinary(DesStringCipher.Encrypt(password, Encoding.Unicode)));
            }

            writer.WriteEndElement();
        }


        /// <summary>
        /// Used only by ReadFromXml, which fills the fields itself.
        /// </summary>
        private BackupFile()
        {
        }

        public BackupFile(string filename)
            : this(filename, null)
        {
        }


        /// <summary>
        /// conn is null for files chosen directly; when it is given, Examine may rewrite the server
        /// part of the path.
        /// </summary>
        public BackupFile(string filename, ConnectionProperties conn)
        {
            this.filename = filename;
            this.conn = conn;
        }

        /// <summary>
        /// These guards back the property getters and Extract; each throws its own
        /// BackupFileException subtype so callers can tell which precondition failed.
        /// </summary>
        private void CheckIsExamined()
        {
            if (!IsExamined)
            {
                throw new BackupFileNotYetExaminedException(filename);
            }
        }

        private void CheckIsSuccessfullyExamined()
        {
            if (!IsSuccessfullyExamined)
            {
                throw new BackupFileExaminationFailedException(filename);
            }
        }

        private void CheckIsValidBackup()
        {
            if (!IsValidBackup)
            {
                throw new InvalidBackupFileException(filename);
            }
        }

        private void CheckIsSQB()
        {
            if (!IsSQB)
            {
                throw new BackupFileFormatException(filename);
            }
        }

        private void CheckIsEncrypted()
        {
            if (!IsEncrypted)
            {
                throw new BackupFileNotEncryptedException(filename);
            }
        }

        /// <summary>
        /// Passes for unencrypted files. Because IsEncrypted runs CheckIsSQB itself, this throws
        /// BackupFileFormatException for non-SQB files.
        /// </summary>
        private void CheckPassword()
        {
            if (IsEncrypted && !IsPasswordSet)
            {
                throw new NoPasswordException(filename);
            }
        }

        public string Filename
        {
            get { return filename; }
        }

        /// <summary>
        /// True while the path still comes from a server connection; PerformNetBIOSNameChanges
        /// clears conn once it finds an existing path.
        /// </summary>
        public bool IsRetrievedFromDatabase
        {
            get { return (conn != null); }
        }

        /// <summary>
        /// Non-SQB files need no extraction and count as extracted. This reads the raw field, so
        /// before Examine isSQB is still false and the property returns true.
        /// </summary>
        public bool IsExtracted
        {
            get { return (!isSQB || (null != extractedFilename)); }
        }

        /// <summary>
        /// Gives the file to read: the original path for non-SQB files; otherwise the temporary
        /// path, or NotYetExtractedException until Extract has run.
        /// </summary>
        public string ExtractedFilename
        {
            get
            {
                if (isSQB)
                {
                    if (extractedFilename == null)
                    {
                        throw new NotYetExtractedException(filename);
                    }
                    return extractedFilename;
                }
                else
                {
                    return filename;
                }
            }
        }

        public bool IsExamined
        {
            get { return isExamined; }
        }

        /// <summary>
        /// Throws BackupFileNotYetExaminedException before Examine has run.
        /// </summary>
        public bool IsSuccessfullyExamined
        {
            get
            {
                CheckIsExamined();
                return isSuccessfullyExamined;
            }
        }

        /// <summary>
        /// IsMTF and IsSQB can be read only after a successful Examine; otherwise they throw the
        /// matching guard exception.
        /// </summary>
        public bool IsMTF
        {
            get
            {
                CheckIsExamined();
                CheckIsSuccessfullyExamined();
                return isMTF;
            }
        }

        public bool IsSQB
        {
            get
            {
                CheckIsExamined();
                CheckIsSuccessfullyExamined();
                return isSQB;
            }
        }

        /// <summary>
        /// When the file is MTF, IsSQB is never evaluated.
        /// </summary>
        public bool IsValidBackup
        {
            get { return (IsMTF || IsSQB); }
        }

        /// <summary>
        /// Throws BackupFileFormatException for MTF files instead of returning false.
        /// </summary>
        public bool IsEncrypted
        {
            get
            {
                CheckIsExamined();
                CheckIsSuccessfullyExamined();
                CheckIsValidBackup();
                CheckIsSQB();

                return isEncrypted;
            }
        }


        /// <summary>
        /// Both get and set require an examined, encrypted SQB file, so a password cannot be
        /// attached before Examine or to an unencrypted file. ReadFromXml bypasses this by writing
        /// the field directly.
        /// </summary>
        public string Password
        {
            get
            {
                CheckIsExamined();
                CheckIsSuccessfullyExamined();
                CheckIsValidBackup();
                CheckIsSQB();
                CheckIsEncrypted();
                return password;
            }
            set
            {
                CheckIsExamined();
                CheckIsSuccessfullyExamined();
                CheckIsValidBackup();
                CheckIsSQB();
                CheckIsEncrypted();
                password = value;
            }
        }

        /// <summary>
        /// Whitespace-only passwords count as not set. It inherits the Password guards, so it
        /// throws for unencrypted or non-SQB files.
        /// </summary>
        public bool IsPasswordSet
        {
            get
            {
                string pwd = Password;
                return (null != pwd) && 0 != pwd.Trim().Length;
            }
        }


        public bool IsSelected
        {
            get { return selected; }
            set
            {
                selected = value;
                canAutoSelect = false; // user said sel/not sel, so no more autos
            }
        }

        public bool CanAutoSelect
        {
            get { return canAutoSelect; }
        }


        public Exception LastError
        {
            get { return lastError; }
            set { lastError = value; }
        }


        /// <summary>
        /// Compares the two paths case-insensitively from the end. On the first mismatch it returns
        /// the length of the shared suffix up to and including the last backslash both share. For
        /// example, c:\x\f.bak and d:\y\f.bak first differ at x/y, six characters back, and the
        /// last shared separator is at index 5 from the end, so the result is 6, the length of
        /// \f.bak. When nothing in the compared range differs, it returns -1 for equal lengths and
        /// 0 otherwise.
        /// </summary>
        private static int CountMatchingChars(string a, string b)
        {
            a = a.ToLower();
            b = b.ToLower();

            int lenA = a.Length;
            int lenB = b.Length;
            int lastSep = -1;
            for (int i = 0, len = Math.Min(lenA, lenB) - 1; i < len; ++i)
            {
                if ((a[lenA - i - 1] == '\\') && (b[lenB - i - 1] == '\\')) lastSep = i;
                if (a[lenA - i - 1] != b[lenB - i - 1]) return lastSep + 1;
            }

            if (lenA == lenB) return -1;
            return 0;
        }


        /// <summary>
        /// Returns the differing leading directories of the old and new paths as a pair, or null
        /// when CountMatchingChars finds no difference. For c:\x\f.bak and d:\y\f.bak, len is 6 and
        /// each prefix is the first 10-6+1 = 5 characters: c:\x\ and d:\y\.
        /// </summary>
        public string[] GetSubstitutedPortions(string newFilename)
        {
            int len = CountMatchingChars(filename, newFilename);
            if (len < 0) return null;
            // check that the differences don't start in the filename proper
            if (filename.LastIndexOf('\\') < (filename.Length - (len + 1))) return null;

            string[] substs = new String[2];

            substs[0] = filename.Substring(0, filename.Length - len + 1);
            substs[1] = newFilename.Substring(0, newFilename.Length - len + 1);

            return substs;
        }


        /// <summary>
        /// Case-insensitive prefix test on the stored path; GetSubstitutedFilename relies on it.
        /// </summary>
        public bool MatchesStartOfFilename(string pathSubstring)
        {
            return filename.ToLower().StartsWith(pathSubstring.ToLower());
        }

        /// <summary>
        /// Replaces oldPrefix with newPrefix so that exactly one backslash joins them. For example,
        /// c:\old\f.bak with c:\old and \\srv\share\ gives \\srv\share\f.bak. Throws
        /// ArgumentOutOfRangeException when the path does not start with oldPrefix.
        /// </summary>
        public string GetSubstitutedFilename(string oldPrefix, string newPrefix)
        {
            if (MatchesStartOfFilename(oldPrefix))
            {
                string s = filename.Substring(oldPrefix.Length);

                // remove any leading slashes
                while (s[0] == '\\' && s.Length > 1) s = s.Substring(1);

                // remove any trailing slashes
                while (newPrefix[newPrefix.Length - 1] == '\\' && newPrefix.Length > 1)
                    newPrefix = newPrefix.Substring(0, newPrefix.Length - 1);

                // now it is safe to put the back-slash
                return newPrefix + "\\" + s;
            }
            else
            {
                throw new ArgumentOutOfRangeException("oldPrefix", "Does not match start of filename.");
            }
        }

        /// <summary>
        /// Drops empty segments, such as those from a leading \\ or doubled separators.
        /// </summary>
        private static string[] removeEmptyStrings(string[] src)
        {
            ArrayList list = new ArrayList();
            foreach (string each in src)
            {
                if (String.Empty != each) list.Add(each);
            }
            return list.ToArray(typeof (String)) as string[];
        }

        /// <summary>
        /// Returns the given path if it exists. Otherwise it rebuilds the path under \\netbios,
        /// replacing the first segment, or dropping the segment after the server when the path
        /// already starts with it, and recurses. With server srv the tries run c:\b\f.bak, then
        /// \\srv\b\f.bak, then \\srv\f.bak, and finally null once only the server and one segment
        /// remain.
        /// </summary>
        private static string tryNetworkNameSubstitution(string netbios, string filename)
        {
            if (File.Exists(filename)) return filename;
            string[] parts = removeEmptyStrings(filename.Split('\\'));
            if (parts.Length <= 1) return null;

            int start = 1;
            if (parts[0].ToLower() == netbios.ToLower())
            {
                if (parts.Length == 2) return null;
                start = 2;
            }

            StringBuilder sb = new StringBuilder(@"\\");
            sb.Append(netbios);
            for (int i = start, len = parts.Length; i < len; i++)
            {
                sb.Append('\\');
                sb.Append(parts[i]);
            }

            return tryNetworkNameSubstitution(netbios, sb.ToString());
        }


        /// <summary>
        /// Returns at once for files not tied to a connection, or for an empty or (local) server
        /// name. When an existing variant is found, even the unchanged original path, it adopts
        /// that path and clears conn, so later examinations skip this step.
        /// </summary>
        private void PerformNetBIOSNameChanges()
        {
            if (!IsRetrievedFromDatabase)
            {
                return;
            }

            /* replace the server name in the filename with the server
             * name in the ServerInfo. This way, if a server is renamed
             * but still serves the same backup files, we will be able to
             * see them */
            string nbn = conn.ServerName;
            if ((null == nbn) || (0 == nbn.Length) || ("(local)" == nbn.ToLower())) return;
            nbn = removeEmptyStrings(conn.ServerName.Split('\\'))[0];
            // also, if there are named instances, just use the base server name to 
            // avoid injudicious substitutions

            // do the network name substitution
            string sub = tryNetworkNameSubstitution(nbn, filename);
            if (null != sub)
            {
                filename = sub;
                conn = null;
            }
        }

        /// <summary>
        /// Only decides isMTF, by comparing the first four bytes with MTFMagic; shorter files are
        /// not MTF. Errors opening the file propagate to Examine.
        /// </summary>
        private void ExamineMTFOrSQB()
        {
            // first the MTF examination
            FileStream fs = null;
            try
            {
                fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);
                if (fs.Length < MTFMagic.Length)
                {
                    // if it is less than 4 bytes long, just bail
                    isMTF = false;
                    return;
                }

                // read the preceding tape block
                byte[] data = new byte[MTFMagic.Length];
                fs.Read(data, 0, data.Length);

                for (int i = 0, len = MTFMagic.Length; i < len; ++i)
                {
                    if (data[i] != MTFMagic[i])
                    {
                        isMTF = false;
                        return;
                    }
                }

                isMTF = true;
            }
            finally
            {
                if (null != fs) fs.Close();
            }
        }

        /// <summary>
        /// True when SQBMagic appears in buffer starting at offset; both callers' offsets keep the
        /// four bytes inside the 512-byte block.
        /// </summary>
        private static bool compareAt(byte[] buffer, int offset)
        {
            for (int i = 0, len = SQBMagic.Length; i < len; i++)
                if (SQBMagic[i] != buffer[offset + i]) return false;
            return true;
        }

        /// <summary>
        /// Accepts the file as SQB only if it is at least 512 bytes, ends its first block with
        /// SQBMagic, and has one of the listed values at offset 506. isEncrypted is true when the
        /// signature is absent at offset 1, and a format byte outside the list clears it again.
        /// </summary>
        private void ExamineSQBParams()
        {
            FileStream fs = null;
            try
            {
                fs = new FileStream(filename, FileMode.Open, FileAccess.Read, FileShare.Read);

                // read 512 bytes (the first block)
                byte[] data = new byte[512];
                int read = fs.Read(data, 0, 512);
                if (512 > read)
                {
                    isSQB = false;
                    return;
                }

                // First check: magic SQB signature 
                if (!compareAt(data, 508))
                {
                    isSQB = false;
                    return;
                }


                isEncrypted = !compareAt(data, 1);

                byte format = data[506];
                switch (format)
                {
                    case 0x01:
                    case 0x02:
                    case 0x03:
                    case 0x04:
                    case 0x0E:
                        break;

                    default:
                        isSQB = false;
                        isEncrypted = false;
                        return;
                }

                isSQB = true;
            }
            finally
            {
                if (null != fs) fs.Close();
            }
        }

        /// <summary>
        /// Re-examination clears both flags first, so a failure part-way leaves IsExamined true but
        /// IsSuccessfullyExamined false. The path rewrite runs before the header checks so that
        /// they read the rewritten path, and the SQB check runs only for non-MTF files.
        /// </summary>
        public void Examine()
        {
            if (isExamined)
            {
                isExamined = false;
                isSuccessfullyExamined = false;
            }

            try
            {
                PerformNetBIOSNameChanges();

                ExamineMTFOrSQB();

                if (!isMTF) ExamineSQBParams();

                isSuccessfullyExamined = true;
            }
            finally
            {
                isExamined = true;
            }
        }

        /// <summary>
        /// Wraps value in double quotes. Backslashes are copied as they are unless they precede a
        /// quote (doubled plus one escape) or the closing quote (doubled). For example, a\"b
        /// becomes "a\\\"b" and c:\dir\ becomes "c:\dir\\"; null gives "".
        /// </summary>
        private static void AppendQuoted(StringBuilder sb, string value)
        {
            sb.Append('\"');
            int backslashes = 0;
            if (null != value)
            {
                foreach (char ch in value)
                {
                    if (ch == '\\')
                    {
                        backslashes++;
                        continue;
                    }
                    if (ch == '\"') sb.Append('\\', backslashes * 2 + 1);
                    else sb.Append('\\', backslashes);
                    sb.Append(ch);
                    backslashes = 0;
                }
            }
            sb.Append('\\', backslashes * 2);
            sb.Append('\"');
        }

        /// <summary>
        /// Requires an examined SQB file and, when it is encrypted, a non-blank password; a second
        /// call after success throws AlreadyExtractedException. It passes the source path, a new
        /// temporary path and, if needed, the password as quoted arguments to the external
        /// converter. extractedFilename is set only after the output loop ends normally and the
        /// process exits.
        /// </summary>
        public void Extract()
        {
            CheckIsExamined();
            CheckIsSuccessfullyExamined();
            CheckIsValidBackup();
            CheckIsSQB();
            CheckPassword();

            if (null != extractedFilename)
            {
                throw new AlreadyExtractedException(filename);
            }

            // Temporary name from the shared temporary-file manager keyed by this type; it becomes
            // ExtractedFilename on success.
            string temp = TemporaryFileManager.GetTemporaryFileManager(typeof (BackupFile)).GetTempFilename(false);

            // build the arguments
            ProcessStartInfo psi = new ProcessStartInfo("sqb2mtf.exe");

            StringBuilder sb = new StringBuilder();
            AppendQuoted(sb, filename);
            sb.Append(' ');
            AppendQuoted(sb, temp);
            if (IsEncrypted)
            {
                sb.Append(' ');
                AppendQuoted(sb, password);
            }

            psi.Arguments = sb.ToString();
            psi.CreateNoWindow = true;
            psi.UseShellExecute = false;
            // Both streams are redirected so that their lines can be read for progress and
            // warnings; redirection requires UseShellExecute to be false.
            psi.RedirectStandardError = true;
            psi.RedirectStandardOutput = true;

            // Fresh queue for this run, shared by the two reader threads and the loop below under
            // lockObject.
            lines = new Queue();

            Process p = null;
            try
            {
                SqbMessageParser reporter = new SqbMessageParser(filename);

                p = new Process();
                p.StartInfo = psi;

                // number of output streams that have been closed
                int doneCount = 0;
                string line = null;
                int percent = 0;

                p.Start();

                // spawn the live capture threads

                // standard output
                new OutputReaderDelegate(StreamReaderThreadProc).BeginInvoke(p.StandardOutput, null, null);

                // standard error
                new OutputReaderDelegate(StreamReaderThreadProc).BeginInvoke(p.StandardError, null, null);

                // Each reader queues a null when its stream ends, so doneCount reaching 2 means
                // both streams are drained.
                while ((doneCount < 2) && (!cancelling))
                {
                    /* aquire line or be cancelled */

                    // wait for input to arrive
                    Monitor.Enter(lockObject);
                    try
                    {
                        // The while re-checks after each wake-up because PulseAll also wakes this
                        // loop for cancellation.
                        while ((lines.Count == 0) && (!cancelling))
                            Monitor.Wait(lockObject);

                        // On cancel, the process is killed and Kill's exceptions for an exited or
                        // unkillable process are ignored; the finally below still disposes the
                        // process and resets the flag.
                        if (cancelling)
                        {
                            try
                            {
                                p.Kill();
                            }
                            catch (InvalidOperationException)
                            {
                            }
                            catch (Win32Exception)
                            {
                            }
                            throw new OperationCancelledException();
                        }

                        line = lines.Dequeue() as String;
                    }
                    finally
                    {
                        Monitor.Exit(lockObject);
                    }

                    // calculate the new percent

                    if (null == line)
                    {
                        // bail out of this loop
                        doneCount++;
                    }
                    else
                    {
                        /* do stuff with line first 
                        * as we might get a warning, 
                        * and just percent lines via
                        * exceptions */
                        try
                        {
                            // Exceptions from ParseMessage other than Sqb2MtfWarningException
                            // propagate out of Extract, leaving the file unextracted.
                            reporter.ParseMessage(line);
                            if (PercentPattern.IsMatch(line))
                            {
                                Match m = PercentPattern.Match(line);
                                string rawval = m.ToString().Trim();
                                // For example, " 42%" is trimmed to "42%" and its last character
                                // dropped, so percent becomes 42 and is reported with no message.
                                percent = Int32.Parse(rawval.Substring(0, rawval.Length - 1));
                                OnStatus(null, percent);
                            }
                        }
                        catch (Sqb2MtfWarningException x)
                        {
                            OnStatus(x.Message, percent);
                        }
                    }
                }

                // Both output streams have ended by now, so this only waits for the process itself
                // to finish.
                p.WaitForExit();
                // set the extractedFilename
                extractedFilename = temp;
            }
            finally
            {
                if (null != p)
                {
                    p.Dispose();
                }
                // Cleared in every outcome, so a cancellation affects only the run it interrupted.
                cancelling = false;
            }
        }

        /// <summary>
        /// Runs once per stream on a thread-pool thread. It forwards every line and then the final
        /// null from ReadLine, which Extract counts as that stream's end, and closes the reader
        /// afterwards.
        /// </summary>
        private void StreamReaderThreadProc(StreamReader reader)
        {
            try
            {
                string line;

                do
                {
                    line = reader.ReadLine();
                    AppendLine(line);
                } while (null != line);
            }
            finally
            {
                reader.Close();
            }
        }

        /// <summary>
        /// Enqueue and wake-up happen under the same lock, so a line cannot arrive between
        /// Extract's Count check and its Wait.
        /// </summary>
        private void AppendLine(string line)
        {
            Monitor.Enter(lockObject);
            try
            {
                lines.Enqueue(line);
                Monitor.PulseAll(lockObject);
            }
            finally
            {
                Monitor.Exit(lockObject);
            }
        }

        /// <summary>
        /// Callable from any thread; the Extract loop wakes, kills the process and throws
        /// OperationCancelledException.
        /// </summary>
        public void CancelOperation()
        {
            Monitor.Enter(lockObject);
            try
            {
                cancelling = true;
                Monitor.PulseAll(lockObject);
            }
            finally
            {
                Monitor.Exit(lockObject);
            }
        }

        /// <summary>
        /// Called synchronously on the Extract thread with a message (null for plain progress) and
        /// the latest percentage.
        /// </summary>
        public StatusEventHandler Status
        {
            get { return status; }
            set { status = value; }
        }

        private void OnStatus(string message, int percent)
        {
            if (null != status)
            {
                status(this, new StatusEventArgs(message, percent));
            }
        }

        public override String ToString()
        {
            return filename;
        }

        /// <summary>
        /// Equality and hashing use the exact, case-sensitive file name, so paths differing only in
        /// case count as different files.
        /// </summary>
        public override bool Equals(object obj)
        {
            BackupFile compare = obj as BackupFile;
            return (null != (object) compare) && filename.Equals(compare.filename);
        }

        public override int GetHashCode()
        {
            return filename.GetHashCode();
        }

        /// <summary>
        /// Casting to object keeps the null checks from recursing into this operator.
        /// </summary>
        public static bool operator ==(BackupFile file1, BackupFile file2)
        {
            object bf1 = file1;
            object bf2 = file2;

            if (null == bf1 && null == bf2) return true;
            if (null == bf1 || null == bf2) return false;

            return file1.Equals(file2);
        }

        public static bool operator !=(BackupFile file1, BackupFile file2)
        {
            return !(file1 == file2);
        }

        public Object Clone()
        {
            return new BackupFile(this);
        }
    }
}
