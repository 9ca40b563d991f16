/*
 * Temporary file service: a default temp path, name and unique-path generators, creation of temp
 * files and directories with options to create the file and delete on dispose, registration of
 * paths, and delete calls returning a bool.
 */
using System.IO;

namespace Reflector
{
	public interface ITemporaryFileService
	{
		string DefaultTempPath { get; }
		
		string GenerateName();
		string GenerateName(string extension);
		string GenerateName(string prefix, string extension);

		string GenerateUniqueFilePath(string parentDir, string extension);
		string GenerateUniqueDirectoryPath();

		string GetNewTempFile();
		string GetNewTempFile(string extension);
		string GetNewTempFile(string subDir, string extension);
		string GetNewTempFile(bool createFile, bool deleteOnDispose);
		string GetNewTempFile(string subDir, string extension, bool createFile, bool deleteOnDispose);

		DirectoryInfo GetNewTempDirectory();
		DirectoryInfo GetNewTempDirectory(bool deleteOnDispose);
		void RegisterFileOrDirectory(string path);
		void RegisterDirectory(string path);
		void RegisterFile(string path);
		bool DeleteFile(string filename);
		bool DeleteDirectory(string dirname);
	}
}
