/*
 * Specializes the project store for this application. Project files live in the folder named by
 * the application settings, use their own extension, are created as Project2 and are named after
 * the project's summary text. The dialog filters come from resource strings.
 */
using App.Core;
using DependencyTracker.Core;


namespace App.ProjectDialogs
{
	/// <summary>
	/// Project file locations, extensions and dialog filters of this application.
	/// </summary>
	internal class FileFilterSettings : ProjectStore
	{
		private readonly string projectFileExtension = ".sdvproj";
		private readonly ResourceStrings strings = AppHost.CreateResourceStrings("Projects.Project");
		private readonly string xmlFileExtension = ".xml";
		private readonly string imageFileExtension = ".png";
		private readonly string pdfFileExtension = ".pdf";

		protected override string ProjectsFolderPath
		{
			get { return AppHost.Settings.ProjectsFolder; }
		}

		public override string FileExtension
		{
			get { return projectFileExtension; }
		}

		public string FileExtensionNoDot
		{
			// Drops the leading dot, so ".sdvproj" gives "sdvproj".
			get { return projectFileExtension.Substring(1, projectFileExtension.Length - 1); }
		}

		public string FileDialogFilter
		{
			// Formats the resource template with the application name and the project extension as
			// its first two arguments.
			get { return string.Format(strings["FileDialogFilter"], AppHost.ApplicationName, FileExtension); }
		}

		public string XMLFileExtension
		{
			get { return xmlFileExtension; }
		}

		public string XMLFileDialogFilter
		{
			get { return strings["XMLFileDialogFilter"]; }
		}

		public string ImageFileExtension
		{
			get { return imageFileExtension; }
		}

		public string ImageFileDialogFilter
		{
			get { return strings["ImageFileDialogFilter"]; }
		}

		public string PdfFileExtension
		{
			get { return pdfFileExtension; }
		}

		public string PdfFileDialogFilter
		{
			get { return strings["PdfFileDialogFilter"]; }
		}

		public override IProject CreateDocument()
		{
			return new Project2();
		}

		protected override string BuildUniqueName(string folder, IProject project)
		{
			// Replaces the base naming by data sources. Expects a Project2, as CreateDocument
			// produces, and any other IProject makes the cast throw. CreateFilePath still
			// shortens, sanitizes and numbers the result.
			return ((Project2)project).SummaryText;
		}
	}
}
