/*
 * Immutable pairing of a file path with an optional password and a state that records whether a
 * password is not needed, needed, possibly needed or supplied. The only constructor is private, so
 * instances come from the four factory methods. Only HasPassword stores a password; the other
 * three leave it null.
 */
using ZalriLio.DalbeBex.ASTParser;
using ZalriLio.SqlServer.ConnectionControl.SmartAssembly;

namespace ZalriLio.SqlServer.SharedGUI.Services.DataSources
{
    public class FileWithPassword : System.ICloneable
    {
        public readonly string FilePath;

        [DoNotCapture]
        public readonly string Password;

        public readonly PasswordState State;

        [DoNotCaptureVariables]
        private FileWithPassword(string filePath, string password, PasswordState state)
        {
            FilePath = filePath;
            Password = password;
            State = state;
        }

        /// <summary>
        /// Copies the three readonly fields into a new instance, so the clone has the same path,
        /// password and state.
        /// </summary>
        [DoNotCaptureVariables]
        public object Clone()
        {
            return new FileWithPassword(FilePath, Password, State);
        }

        public static FileWithPassword DoesntNeedPassword(string filePath)
        {
            return new FileWithPassword(filePath, null, PasswordState.DoesntNeedPassword);
        }

        public static FileWithPassword NeedsPassword(string filePath)
        {
            return new FileWithPassword(filePath, null, PasswordState.NeedsPassword);
        }

        public static FileWithPassword MightNeedPassword(string filePath)
        {
            return new FileWithPassword(filePath, null, PasswordState.MightNeedPassword);
        }

        [DoNotCaptureVariables]
        public static FileWithPassword HasPassword(string filePath, string password)
        {
            return new FileWithPassword(filePath, password, PasswordState.HasPassword);
        }

        /// <summary>
        /// Member order fixes the underlying values, which makes MightNeedPassword zero and
        /// therefore the default for an unset enum field.
        /// </summary>
        public enum PasswordState
        {
            MightNeedPassword,
            DoesntNeedPassword,
            NeedsPassword,
            HasPassword
        }
    }
}
