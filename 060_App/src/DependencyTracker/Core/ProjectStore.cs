/*
 * Names, lists and loads the project files kept in a folder that lies under local application data
 * by default. CreateFilePath asks the overridable BuildUniqueName for a base name and shortens it
 * until folder plus name fits the length limits. It then replaces characters that are invalid in
 * file names and appends a number until no existing file is hit. LoadDocuments reads each file
 * with the extension through CreateDocument and LoadDocument, merges the results with the list's
 * current entries and re-sorts it. Subclasses change folder, extension, document type and naming
 * by overriding the virtual members.
 */
using System;
using System.Collections;
using System.IO;


namespace DependencyTracker.Core
{
	/// <summary>
	/// Names, lists and loads the project files kept in the projects folder.
	/// </summary>
	internal class ProjectStore : IProjectNameProvider
	{
		/// <summary>
		/// IsTooLong uses these limits: a name over 240 characters, or a combined path of 240 or
		/// more, is too long. ShortenStep is both the number of characters cut per attempt and the
		/// attempt limit.
		/// </summary>
		private const int MaxPathLength = 240;
		private const int MaxFileNameLength = 240;
		private const int ShortenStep = 20;

		private static readonly char[] WordSeparators;

		private readonly string fileExtension = ".proj";
		private string company = "ZalriLio";
		private string application = "MyApplication";
		private string projectsFolder = "Projects";

		static ProjectStore()
		{
			WordSeparators = new char[] { ' ', '_', '-', ',', '.' };
		}

		public virtual string FileExtension
		{
			get { return fileExtension; }
		}

		public virtual string Company
		{
			get { return company; }
			set { company = value; }
		}

		public virtual string Application
		{
			get { return application; }
			set { application = value; }
		}

		public virtual string ProjectsFolder
		{
			get { return projectsFolder; }
			set { projectsFolder = value; }
		}

		protected virtual string ProjectsFolderPath
		{
			get
			{
				// The path is LocalApplicationData\Company\Application\ProjectsFolder, so setting
				// any of the three properties moves the folder.
				return Path.Combine(Path.Combine(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), Company), Application), ProjectsFolder);
			}
		}

		protected virtual string ProjectsFilter
		{
			get { return "*" + FileExtension; }
		}

		/// <summary>
		/// Builds a path in the projects folder under which the project can be saved.
		/// </summary>
		public virtual string CreateFilePath(IProject project)
		{
			string folder = ProjectsFolderPath;
			string name;
			int attempt = 0;

			// Each pass rebuilds the name and, if it is too long, cuts attempt*20 characters from
			// its front. Attempt 0 cuts nothing. The loop ends when the name fits or after the
			// 21st pass, and the name is then used as it stands.
			while (true)
			{
				name = BuildUniqueName(folder, project);
				if (name == null || name.Length == 0)
					name = LocalizedStrings.GetText("FileNameNothing");

				if (IsTooLong(folder, name))
					name = Shorten(name, attempt, true);

				if (!IsTooLong(folder, name) || attempt++ >= ShortenStep)
					break;
			}

			// Remove any unsafe characters
			name = name.Replace('<', '_').Replace('>', '_').Replace(':', '_').Replace('"', '_').Replace('/', '_').Replace('\\', '_').Replace('|', '_').Replace('?', '_').Replace('*', '_').Replace('.', '_');

			if (!Directory.Exists(folder))
				Directory.CreateDirectory(folder);

			string path = Path.Combine(folder, name) + FileExtension;
			// A project already saved at this exact path, compared case-insensitively, keeps that
			// path instead of getting a numbered copy.
			if (IsSameFile(path, project))
				return path;

			// Numbering starts at 2. If Name.ext exists, Name2.ext, Name3.ext and so on are tried
			// until a free one is found.
			for (int suffix = 2; File.Exists(path); suffix++)
				path = Path.Combine(folder, name) + suffix.ToString() + FileExtension;

			return path;
		}

		private bool IsSameFile(string path, IProject project)
		{
			string first = path;
			string second = project.FileName;
			// Both null counts as the same file. Exactly one null does not.
			if (first == null && second == null)
				return true;

			if (first != null && second != null)
			{
				first = first.ToUpper();
				second = second.ToUpper();
				return first == second;
			}

			return false;
		}

		/// <summary>
		/// Builds a file name from the names of the project's two data sources.
		/// </summary>
		protected virtual string BuildUniqueName(string folder, IProject project)
		{
			string firstName;
			if (project.DataSource1 == null)
				firstName = LocalizedStrings.GetText("FileNameNothing");
			else
				firstName = project.DataSource1.GetDisplayName();

			string secondName;
			if (project.DataSource2 == null)
				secondName = LocalizedStrings.GetText("FileNameNothing");
			else
				secondName = project.DataSource2.GetDisplayName();

			string name;
			int attempt = 0;
			// Each pass cuts both source names by the same attempt, then cuts the formatted name
			// again if it is still too long.
			while (true)
			{
				string firstPart = Shorten(firstName, attempt, false);
				string secondPart = Shorten(secondName, attempt, false);
				name = string.Format(LocalizedStrings.GetText("FileNameTemplate"), firstPart, secondPart);

				if (IsTooLong(folder, name))
					name = Shorten(name, attempt, false);

				if (!IsTooLong(folder, name) || attempt++ >= ShortenStep)
					break;
			}

			return name;
		}

		private string Shorten(string text, int attempt, bool keepExtension)
		{
			if (text != null && text.Length != 0)
			{
				// The cut is attempt*20 characters from the front, capped at the text length. For
				// example, attempt 2 on a 50-character text drops 40 characters.
				int cut = Math.Min(text.Length, attempt * ShortenStep);
				if (cut < 1)
					return text;

				string extension = null;
				if (keepExtension)
					extension = Path.GetExtension(text);
				if (extension == null)
					extension = string.Empty;

				string shortened = text.Substring(cut);
				// The result starts just past the next separator, so it begins at a word, e.g.
				// "ver_Database" becomes "Database".
				int separator = shortened.IndexOfAny(WordSeparators);
				if (separator >= 0)
					shortened = shortened.Substring(separator + 1);
				// If nothing remains, the first character of the original text is kept so that the
				// name is never empty.
				if (shortened.Length == 0)
					shortened = text.Substring(0, 1);

				return shortened + extension;
			}

			// Null or empty input returns null.
			return null;
		}

		private bool IsTooLong(string folder, string name)
		{
			// A name within 240 characters is still too long when folder, separator and name
			// together reach 240.
			if (name.Length <= MaxFileNameLength)
				return Path.Combine(folder, name).Length >= MaxPathLength;

			return true;
		}

		public virtual IProject CreateDocument()
		{
			return new ProjectBase();
		}

		/// <summary>
		/// Adds the projects found in the projects folder to the list, and sorts it.
		/// </summary>
		public virtual void LoadDocuments(IProjectList projects, ISourceFactory sourceFactory)
		{
			// Folder-level access or IO errors end the method silently. If they occur before
			// Clear, the list is left untouched.
			try
			{
				string folder = ProjectsFolderPath;
				if (!Directory.Exists(folder))
					return;

				// Filters by FileExtension directly, not through ProjectsFilter, so overriding
				// ProjectsFilter does not change which files are listed.
				string filter = "*" + FileExtension;
				ArrayList documents = new ArrayList();
				// Existing entries are copied first so that the list can be cleared and refilled
				// in sorted order. Loaded files are not checked against entries already present.
				foreach (IProject project in projects)
					documents.Add(project);

				foreach (string file in Directory.GetFiles(folder, filter))
				{
					IProject loaded;
					try
					{
						loaded = LoadDocument(file, sourceFactory);
					}
					catch (UnauthorizedAccessException)
					{
						// A locked or unreadable file is skipped so the other projects still load.
						continue;
					}
					catch (IOException)
					{
						continue;
					}
					if (loaded != null)
						documents.Add(loaded);
				}

				projects.Clear();
				// ArrayList.Sort needs the projects to be comparable and throws
				// InvalidOperationException otherwise.
				documents.Sort();
				foreach (IProject project in documents)
					projects.Add(project);
			}
			catch (UnauthorizedAccessException)
			{
			}
			catch (IOException)
			{
			}
		}

		protected virtual IProject LoadDocument(string path, ISourceFactory sourceFactory)
		{
			IProject project = CreateDocument();
			IOptionsWriter loader = project as IOptionsWriter;
			// A document that cannot read files makes every load throw InvalidOperationException,
			// which LoadDocuments does not catch.
			if (loader == null)
				throw new InvalidOperationException();

			try
			{
				loader.LoadFromFile(path, sourceFactory);
			}
			catch (ProjectException)
			{
				// A file the project rejects yields null, so the caller skips it. IO errors still
				// reach the caller's per-file handlers.
				return null;
			}

			return project;
		}
	}
}
