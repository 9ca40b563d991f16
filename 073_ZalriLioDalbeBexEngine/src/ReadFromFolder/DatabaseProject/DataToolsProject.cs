using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using System.Xml;
using System.Xml.Linq;
using ZalriLio.DalbeBex.Engine.Model.SqlServerVersioning;
using ZalriLio.DalbeBex.Engine.ReadFromFolder.PathChooser;

namespace ZalriLio.DalbeBex.Engine.ReadFromFolder.DatabaseProject
{
	/// <summary>
	/// A database project file (.sqlproj, MSBuild XML) in a scripts folder: its script files
	/// (Build items), folders (Folder items) and CLR assemblies (Reference items with a HintPath
	/// and the Sql* assembly metadata).
	/// </summary>
	public sealed class DataToolsProject : IDataToolsProject
	{
		private readonly XDocument m_Document;
		private readonly XNamespace m_Namespace;

		private DataToolsProject(FileInfo projectFile, XDocument document)
		{
			ProjectFilePath = projectFile;
			m_Document = document;
			m_Namespace = document.Root.Name.Namespace;
		}

		public FileInfo ProjectFilePath { get; private set; }

		private string RootFolder
		{
			get { return ProjectFilePath.Directory.FullName; }
		}

		/// <summary>
		/// Loads the one .sqlproj in the folder; false when the folder holds none, more than one,
		/// or one that is not a project file.
		/// </summary>
		public static bool TryLoadFromFolder(DirectoryInfo folder, out DataToolsProject project)
		{
			project = null;
			if (folder == null || !folder.Exists)
				return false;
			var projectFiles = folder.GetFiles("*.sqlproj");
			if (projectFiles.Length != 1)
				return false;
			try
			{
				var document = XDocument.Load(projectFiles[0].FullName);
				if (document.Root == null || document.Root.Name.LocalName != "Project")
					return false;
				project = new DataToolsProject(projectFiles[0], document);
				return true;
			}
			catch (XmlException)
			{
				return false;
			}
		}

		public static bool TryLoadFromFolderOrAbove(DirectoryInfo folder, out DataToolsProject project)
		{
			for (var current = folder; current != null; current = current.Parent)
			{
				if (TryLoadFromFolder(current, out project))
					return true;
			}
			project = null;
			return false;
		}

		/// <summary>
		/// The project's DefaultFileStructure property; a project without one has the project
		/// system's default, by schema then object type.
		/// </summary>
		public DefaultFileStructure DefaultFileStructure
		{
			get
			{
				var value = m_Document.Root.Elements(m_Namespace + "PropertyGroup").Elements(m_Namespace + "DefaultFileStructure").Select(e => e.Value.Trim()).FirstOrDefault();
				return value == null ? DefaultFileStructure.BySchemaThenObjectType : DefaultFileStructureParser.Parse(value);
			}
		}

		/// <summary>
		/// The version named by the project's DSP property: ...Sql130DatabaseSchemaProvider gives 13.0
		/// at level 130, an Azure provider an Azure 12.0. No DSP, or one not of these forms, gives Unknown.
		/// </summary>
		public SqlVersion ServerVersion
		{
			get
			{
				var dsp = m_Document.Root.Elements(m_Namespace + "PropertyGroup").Elements(m_Namespace + "DSP").Select(e => e.Value.Trim()).FirstOrDefault() ?? "";
				if (Regex.IsMatch(dsp, @"\.SqlAzure\w*DatabaseSchemaProvider$"))
					return new SqlVersion(true, new Version(12, 0), 120);
				var match = Regex.Match(dsp, @"\.Sql(\d+)DatabaseSchemaProvider$");
				if (!match.Success)
					return WellKnownSqlVersions.Unknown;
				var level = int.Parse(match.Groups[1].Value);
				return new SqlVersion(false, new Version(level / 10, 0), level);
			}
		}

		public IEnumerable<IDatabaseProjectFile> ProjectFiles
		{
			get { return Items("Build").Select(e => new DatabaseProjectFile(RootFolder, (string)e.Attribute("Include"))).ToList(); }
		}

		public IEnumerable<IDatabaseProjectFolder> ProjectFolders
		{
			get { return Items("Folder").Select(e => new DatabaseProjectFolder(RootFolder, (string)e.Attribute("Include"))).ToList(); }
		}

		public IEnumerable<IDatabaseProjectFile> ClrFiles
		{
			get { return AssemblyReferences().Select(e => new DatabaseProjectFile(RootFolder, HintPath(e))).ToList(); }
		}

		public bool TryGetAssemblyMetadata(IDatabaseProjectFile file, out IAssemblyMetadata assemblyMetadata)
		{
			var reference = FindAssemblyReference(file);
			assemblyMetadata = null;
			if (reference == null)
				return false;
			PermissionSet permissionSet;
			if (!Enum.TryParse(Child(reference, "SqlPermissionSet") ?? PermissionSet.SAFE.ToString(), true, out permissionSet))
				return false;
			assemblyMetadata = new AssemblyMetadata(permissionSet, Child(reference, "SqlAssemblyName") ?? (string)reference.Attribute("Include"), Child(reference, "SqlOwnerName"));
			return true;
		}

		public void AddFile(IDatabaseProjectFile file)
		{
			if (!ProjectFiles.Contains(file))
				NewItem("Build", file.RelativePath);
		}

		public void AddFolder(IDatabaseProjectFolder folder)
		{
			if (!ProjectFolders.Contains(folder))
				NewItem("Folder", folder.RelativePath);
		}

		public void RemoveFile(IDatabaseProjectFile databaseProjectFile)
		{
			Items("Build").Where(e => new DatabaseProjectFile(RootFolder, (string)e.Attribute("Include")).Equals(databaseProjectFile)).ToList().ForEach(e => e.Remove());
		}

		public void AddAssembly(IDatabaseProjectFile file, IAssemblyMetadata metadata)
		{
			var reference = NewItem("Reference", metadata.CLRName);
			reference.Add(
				new XElement(m_Namespace + "HintPath", file.RelativePath),
				new XElement(m_Namespace + "SqlAssemblyName", metadata.CLRName),
				new XElement(m_Namespace + "IsModelAware", "True"),
				new XElement(m_Namespace + "GenerateSqlClrDdl", "False"),
				new XElement(m_Namespace + "SqlOwnerName", metadata.Owner),
				new XElement(m_Namespace + "SqlPermissionSet", metadata.PermissionSet.ToString()));
		}

		public void RemoveAssembly(IDatabaseProjectFile databaseProjectFile)
		{
			var reference = FindAssemblyReference(databaseProjectFile);
			if (reference != null)
				reference.Remove();
		}

		public void Save()
		{
			m_Document.Save(ProjectFilePath.FullName);
		}

		/// <summary>
		/// The project is read whole on load and holds no file open.
		/// </summary>
		public void Dispose()
		{
		}

		private IEnumerable<XElement> Items(string itemType)
		{
			return m_Document.Root.Elements(m_Namespace + "ItemGroup").Elements(m_Namespace + itemType).Where(e => e.Attribute("Include") != null);
		}

		private IEnumerable<XElement> AssemblyReferences()
		{
			return Items("Reference").Where(e => HintPath(e) != null);
		}

		private XElement FindAssemblyReference(IDatabaseProjectFile file)
		{
			return AssemblyReferences().FirstOrDefault(e => new DatabaseProjectFile(RootFolder, HintPath(e)).Equals(file));
		}

		private string HintPath(XElement reference)
		{
			return Child(reference, "HintPath");
		}

		private string Child(XElement item, string name)
		{
			var child = item.Element(m_Namespace + name);
			return child == null ? null : child.Value.Trim();
		}

		private XElement NewItem(string itemType, string include)
		{
			var group = new XElement(m_Namespace + "ItemGroup");
			var item = new XElement(m_Namespace + itemType, new XAttribute("Include", include));
			group.Add(item);
			m_Document.Root.Add(group);
			return item;
		}
	}
}
