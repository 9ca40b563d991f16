/*
 * Builds the options clause for a CLR assembly file. It looks for a project in the file's folder
 * or a folder above it, asks that project for the file's metadata, and formats the permission set
 * from it. If either lookup fails, it returns an empty string.
 */
using System.IO;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject
{
	internal class AssemblyMetadata : IAssemblyMetadata
	{
		public AssemblyMetadata(PermissionSet permissionSet, string clrName, string owner)
		{
			PermissionSet = permissionSet;
			CLRName = clrName;
			Owner = owner;
		}

		public PermissionSet PermissionSet { get; private set; }

		public string CLRName { get; private set; }

		public string Owner { get; private set;}

		public static string GetAssemblyOptionsString(FileInfo clrAssemblyFile)
		{
			var projectFolder = clrAssemblyFile.Directory;

			DatabaseProject.DataToolsProject project;
			if (!DataToolsProject.TryLoadFromFolderOrAbove(projectFolder, out project))
				return string.Empty;

			// The file is keyed by its path relative to the project file's own folder, not to the
			// assembly's folder.
			var file = new DatabaseProjectFile(project.ProjectFilePath.Directory.FullName, clrAssemblyFile);

			IAssemblyMetadata assemblyMetadata;
			if (!project.TryGetAssemblyMetadata(file, out assemblyMetadata))
				return string.Empty;

			return string.Format("WITH PERMISSION_SET = {0}", assemblyMetadata.PermissionSet);
		}
	}
}
