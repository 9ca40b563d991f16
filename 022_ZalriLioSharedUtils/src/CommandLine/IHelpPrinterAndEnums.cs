#region using directives

using System;
using System.IO;
using ZalriLio.Shared.Utils.IO;

#endregion

namespace ZalriLio.Shared.Utils.CommandLine
{
    internal interface IHelpPrinter : IDisposable
    {
        void PrintProductTitleLine(CommandLineMetaDefinition spec, TextWriter writer);
        void PrintHelp(CommandLineMetaDefinition spec, TextWriter writer);
    }

    internal enum ArgOccurs
    {
        /// <summary>
        /// Single allows the argument once; Multi allows it more than once.
        /// </summary>
        Single,
        Multi
    }

    internal enum ArgType
    {
        String,
        File,
        Directory,
        Integer,
        Long,
        Float,
        Double,
        Enum,
        Compound
    }

    /// <summary>
    /// These member names match the values' parsed text, which is why they are upper case, unlike
    /// the other enums.
    /// </summary>
    public enum DBObjectNameExpressionMatcherStyle { REGEX, LITERAL, DOS_STYLE, SQL_STYLE };

    internal enum ValueMultiplicity
    {
        None,
        Single,
        Multi
    }

    /// <summary>
    /// The enum is marked not CLS-compliant, presumably because of the underscore-prefixed member
    /// names.
    /// </summary>
    [CLSCompliant(false)]
    public enum ExitCodes
    {
        /// <summary>
        /// Values are process exit statuses, so only 0 to 255 reach a caller. Keep new values
        /// inside that range.
        /// </summary>
        OK = 0, // success 
        ERR_SUCCEEDED = OK, ERR_INTERNALERROR = Software, ERR_INVALIDCOMMANDLINE = Usage, // the names of the snapshot tool (086)
        // the names of the schema compare command line (072)
        EXIT_CODE_UNKNOWN_COMMANDLINE = Usage, EXIT_CODE_CANNOT_COMBINE_ACTION_AND_INCLUDE = Usage, EXIT_CODE_TOO_MANY_INCLUDES = Usage,
        EXIT_CODE_FILE_CORRUPTED = DataError, FILEVERSION = DataError, FileNotFoundException_Failure = NoInput, EXIT_CODE_FILE_EXISTS = IOError,
        EXIT_CODE_CANNOT_SYNCHRONIZE = NoPermission, UnauthorizedAccessException_Failure = NoPermission, EXIT_CODE_SQL123_SERVER_NOT_ACCESSIBLE = Unavailable,
        InvalidArgument = ZalriLio_InvalidValue, EXIT_CODE_INVALID_PATH_OR_FILENAME = ZalriLio_InvalidValue,
        // the names of the data compare command line (074); NothingToCompare is its CustomExitCodes.NothingToCompare
        CommandLineUsageError = Usage, InvalidArguments = Usage, BadInputFormat = DataError, InvalidValue = ZalriLio_InvalidValue,
        InvalidPathSyntax = ZalriLio_InvalidValue, NoLicence = ZalriLio_InvalidLicence, CouldNotConnect = Unavailable,
        OutputFileExists = CantCreate, OutputFileDenied = NoPermission, FatalExecutionError = Software, FatalProcessingError = Software, ExecutionAborted = GeneralError,
        NothingToCompare = 62,
        
        GeneralError = 1,                           // generic error

        ///<summary>shell builtin mis-use, for example Bash uses this for incorrect builtin usage</summary>
        ShellBuiltinMisuse = 2,

        // 3-11 are used for standard groups of configuration errors
        ZalriLio_Duplication = 3,
        ZalriLio_InvalidReference = 4,
        ZalriLio_InvalidDefault = 5,
        ZalriLio_InvalidRange = 6,
        ZalriLio_InvalidType = 7,
        ZalriLio_Dependency = 8,
        ZalriLio_Unreachable = 9,
        ZalriLio_InvalidOverride = 10,

        ZalriLio_DoesNotAcceptValue = 11,

        // input errors are in the range 32-47
        ZalriLio_ValueOutOfRange = 32,
        ZalriLio_ValueOverflow = 33,
        ZalriLio_InvalidValue = 34,
        ZalriLio_InvalidLicence = 35,

        // 64-78 follow the unix exit codes from /usr/include/sysexits.h
        Usage = 64, // Command line usage error
        /// <summary>
        /// _Base and _Max are aliases of Usage and Configuration that mark the sysexits range 64 to
        /// 78. NotIdentical, at 79, lies outside that range.
        /// </summary>
        _Base = Usage,
        DataError = 65,  // Data format error
        NoInput = 66,  // Cannot open input
        NoUser = 67,  // Addressee unknown
        NoHost = 68,  // Host name unknown
        Unavailable = 69,  // Service unavailable
        Software = 70,  // Internal Software error
        OSError = 71,  // System error (e.g., can't fork)
        OSFile = 72,  // Critical OS File missing
        CantCreate = 73,  // Can't create (user) output file
        IOError = 74,  // Any input/output error
        TemporaryFailure = 75,  // Temporary failure, retry
        Protocol = 76,  // Remote error in protocol
        NoPermission = 77,  // Permission denied, not used on Windows
        Configuration = 78,  // configuration error
        /// <summary>
        /// A caller that treats every nonzero code as failure will also treat this code as failure.
        /// </summary>
        NotIdentical = 79, // for when (say) two directories aren't identical - this isn't _really_ an error, but it will be used in cases where it would otherwise be considered as an error
        _Max = Configuration, 

        CannotExecute = 126, // Command invoked can't be invoked
        CommandNotFound = 127, // Command not found

        // For software propagated error condition, the standard range is 128-255
        InvalidExitCode = 128,
        /// <summary>
        /// An alias of InvalidExitCode. In shells, 128 plus a signal number reports death by
        /// signal, so Control_C is 128 + 2.
        /// </summary>
        _FatalErrorSignalBase = InvalidExitCode,
        Control_C = 130, 

        /// <summary>
        /// 255 is the largest status an exit code can carry.
        /// </summary>
        ExitStatusOutOfRange = 255
    }

    public enum OperationMode
    {
        Normal,
        Quiet,
        Verbose,
    }

    public enum RuleConstraintType
    {
        /// <summary>
        /// Matches and DoesNotMatch are pattern tests. The others compare ordered values.
        /// </summary>
        Equals,
        NotEquals,
        LessThan,
        GreaterThan,
        LessThanOrEqual,
        GreaterThanOrEqual,
        Matches,
        DoesNotMatch,
    }
    
    public enum RuleMatchResult
    {
        Matches,
        DoesNotMatch,
        /// <summary>
        /// DoesNotApply differs from DoesNotMatch: the rule says nothing about the target, as
        /// opposed to rejecting it.
        /// </summary>
        DoesNotApply,
    }
    
    public enum RuleType
    {
        Include,
        Exclude
    }
}
