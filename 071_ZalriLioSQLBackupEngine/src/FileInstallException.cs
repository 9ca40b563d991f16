/*
 * Defines the exceptions raised when installing files on a target fails, rooted in
 * FileInstallException, which extends DescribedException. Each class forwards its three
 * constructors unchanged to its base, so each carries a message, a description and, if given, an
 * inner exception, and adds no state of its own. FileInstallFileAccessException derives from
 * FileInstallFileCreationException, so a handler for the creation type also receives access
 * failures.
 */
using System;

namespace ZalriLio.SQLBackup.Engine
{
	/// <summary>
	/// Something went wrong while installing files on target
	/// </summary>
	public class FileInstallException : DescribedException
	{
		public FileInstallException() : base()
		{
		}

        public FileInstallException(string message, string description) : base(message, description)
        {
        }

        public FileInstallException(string message, string description, Exception ex)
            : base(message,description,ex)
        {
        }
	}

    /// <summary>
    /// Sibling of FileInstallFileCreationException: a handler for FileInstallException catches it,
    /// but a handler for the creation type does not.
    /// </summary>
    public class FileInstallFibreModeException : FileInstallException
    {
        public FileInstallFibreModeException()
            : base()
        {
        }

        public FileInstallFibreModeException(string message, string description)
            : base(message, description)
        {
        }

        public FileInstallFibreModeException(string message, string description, Exception ex)
            : base(message, description, ex)
        {
        }
    }

    public class FileInstallFileCreationException : FileInstallException
    {
        public FileInstallFileCreationException()
            : base()
        {
        }

        public FileInstallFileCreationException(string message, string description)
            : base(message, description)
        {
        }

        public FileInstallFileCreationException(string message, string description, Exception ex)
            : base(message, description, ex)
        {
        }
    }

    /// <summary>
    /// A catch block for this type must come before one for FileInstallFileCreationException, since
    /// C# rejects a catch for a derived type placed after its base.
    /// </summary>
    public class FileInstallFileAccessException : FileInstallFileCreationException
    {
        public FileInstallFileAccessException()
            : base()
        {
        }

        public FileInstallFileAccessException(string message, string description)
            : base(message, description)
        {
        }

        public FileInstallFileAccessException(string message, string description, Exception ex)
            : base(message, description, ex)
        {
        }
    }
}
