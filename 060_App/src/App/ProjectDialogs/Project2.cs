using System;
using System.Collections;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using App.Core;
using App.Dependencies;
using DependencyTracker.Core;
using ZalriLio.DependencyViewer.UI.Projects;
using Settings;

namespace App.ProjectDialogs
{
    /// <summary>
    /// Represents a project, and contains project data and operations.
    /// </summary>
	internal class Project2 : ProjectBase, IDisposable, IProjectHolder
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="Project2"/> class.
		/// </summary>
		public Project2() 
		{
            // The options collection wraps the same DependencyOptions instance that Options
            // returns, so edits through either view change the saved settings.
            optionCollection = new OptionCollection(new object[] { myOptions }, SourceKind.Properties, AppHost.GetResourceManager("Projects.ProjectOptions"));
			ResetDiagram();
		}

		/// <summary>
		/// Gets the directory that holds the user's default options.
		/// </summary>
		private static string SettingsDirectory
		{
			get
			{
				string applicationData = Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData);
				// Only the major version is part of the folder name, so minor updates keep reading
				// the same defaults file while a new major version starts from its own folder.
				string productFolder = "SQL Dependency Tracker " + Assembly.GetExecutingAssembly().GetName().Version.Major.ToString();
				return Path.Combine(applicationData, "ZalriLio", productFolder);
			}
		}

		/// <summary>
		/// Gets the full path of the file that holds the user's default options.
		/// </summary>
		private static string SettingsFullFilePath
		{
			get { return Path.Combine(SettingsDirectory, "MyDefaults.xml"); }
		}

		/// <summary>
		/// Gets the name of the project, based on whether it is saved on disk or new.
		/// </summary>
		/// <value>The name of the project.</value>
		public string Name
		{
			get
			{
				if ((FileName != null) && (FileName.Length > 0))
				{
					return Path.GetFileNameWithoutExtension(FileName);
				}
				else
				{
					return (resourceStrings["Untitled"]);
				}
			}
		}

        /// <summary>
        /// Gets the project options.
        /// </summary>
        public DependencyOptions Options
        {
            get
            {
                return myOptions;
            }
        }

        public IOptionCollection OptionsImpl
        {
            get
            {
                return optionCollection;
            }
        }

        /// <summary>
		/// Gets the login credentials for connecting to the database.
		/// </summary>
		public ILoginCollection LoginCredentials
		{
			get { return myLogins; }
		}

        [CopyExcluded]
        private static readonly ProgressTracker progressTracker;

        [CopyExcluded]
        private static readonly ResourceStrings resourceStrings;
		/// <summary>
		/// Holds the diagram associated with the project.
		/// </summary>
        [CopyExcluded]
        private ProjectDiagram diagram;

        [CopyExcluded]
        private readonly OptionCollection optionCollection;
        [CopyExcluded]
        private readonly ProjectLogins myLogins = new ProjectLogins();
        [CopyExcluded]
        private readonly DependencyOptions myOptions = OptionsSerializer.Load(SettingsFullFilePath);

		/// <summary> 
		/// Gets the number of instances. 
		/// This counts the logins without a database for which another login on the same instance specifies a database.
		/// </summary>
		/// <value>The instance count.</value>
		public int InstanceCount
		{
			get
			{
				int instanceCount = 0;

				// An instance is counted only when it has a login with no database and another
				// login on the same instance names one; an instance listed only through database
				// logins is not counted, and two database-less logins on one instance count twice.
				foreach (ILoginCredentials login in myLogins)
				{
					if (login.Database.Length == 0)
					{
						bool counted = false;

						foreach (ILoginCredentials login2 in myLogins)
						{
							if (login.Instance == login2.Instance && login2.Database.Length > 0)
							{
								counted = true;
								break;
							}
						}

						if (counted)
						{
							instanceCount++;
						}
					}
				}
				return instanceCount;
			}
		}

		/// <summary>
		/// Gets the number of databases.
		/// This only takes into account logins where a database is specified.
		/// </summary>
		/// <value>The database count.</value>
		public int DatabaseCount
		{
			get
			{
				int databaseCount = 0;

				foreach (ILoginCredentials login in myLogins)
				{
					if (login.Database.Length > 0	)
					{
						databaseCount++;
					}
				}
				return databaseCount;
			}
		}

		/// <summary> 
		/// Gets the summary text.
		/// </summary>
		/// <value>The summary text.</value>
		public string SummaryText
		{
			get
			{
				string result = string.Empty;
				var reported = new System.Collections.ArrayList();

				// Each instance is reported once, at its first login in collection order;
				// instances with no database logins add nothing to the text.
				foreach (ILoginCredentials login in myLogins)
				{
					bool counted = false;
					foreach (ILoginCredentials login2 in reported)
					{
						if (login2.Instance == login.Instance)
						{
							counted = true;
							break;
						}
					}

					if (counted)
						continue;

					reported.Add(login);

					int databaseCount = 0;
					foreach (ILoginCredentials login2 in myLogins)
					{
						if (login2.Instance == login.Instance && login2.Database.Length > 0)
						{
							databaseCount++;
						}
					}

					if (databaseCount > 0)
					{
						// The separator format wraps the text so far, so with entries A and B the
						// result is the SummarySeparator pattern applied to A, followed by B.
						if (result.Length > 0)
							result = string.Format(resourceStrings["SummarySeparator"], result);
						result += string.Format(resourceStrings["SummaryEntry"], login.Instance, databaseCount);
					}
				}
				// With no logins, or none naming a database, the text falls back to the
				// SummaryEmpty resource.
				if (result.Length == 0)
					result = resourceStrings["SummaryEmpty"];
				return result;
			}
		}
		
		/// <summary>
		/// Gets the diagram.
		/// </summary>
		/// <value>The diagram.</value>
		public ProjectDiagram Diagram
		{
			get { return diagram; }
        }

		/// <summary>
		/// Gets the start progress.
		/// </summary>
		/// <value>The start progress.</value>
		public static ProgressTracker StartProgress
		{
			get
			{
				return progressTracker;
			}
		}

		/// <summary> 
		/// Gets or sets a value indicating whether this instance is dirty.
		/// </summary>
		/// <value><c>true</c> if this instance is dirty; otherwise, <c>false</c>.</value>
		public bool IsDirty
		{
			get
			{
				// Dirty state lives on the diagram controller; without a diagram the project
				// always reports clean and setting the flag has no effect.
				if (diagram != null)
					return diagram.Controller.IsDirty;
				else 
					return false;
			}
			set
			{
				if (diagram != null) 
				{
					diagram.Controller.IsDirty = value;
				}
			}
		}

		#region IDisposable Members

		/// <summary> 
		/// Performs application-defined tasks associated with freeing, releasing, or resetting unmanaged resources.
		/// </summary>
		public void Dispose()
		{
			DiscardDiagram();
		}

		#endregion
		
		#region IProject Members

		public IOptionCollection ProjectOptions
		{
			get
			{
				return optionCollection;
			}
		}
		#endregion

	

		/// <summary>
		/// Resets the diagram.
		/// </summary>
		public void ResetDiagram()
		{
			// The old diagram is disposed first so that only one diagram is attached to the main
			// form's graph panel at a time.
			DiscardDiagram();
			diagram = new ProjectDiagram(this, AppHost.MainForm.GraphPanel);
		}

		/// <summary>
		/// Saves the project to the named (relative or absolute) path.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		public override void Load(string fileName)
		{
			ProjectArchive project = null;
			XmlTextWriter xmlTextWriter = null;
			Stream xmlStream = null;
			Stream engineStream = null;
			Stream graphStream = null;
			Stream controllerStream = null;
			try
			{
				project = ProjectArchive.Create(fileName);

				xmlStream = project.OpenStream(@"ProjectXML");
				xmlTextWriter = new XmlTextWriter(xmlStream, Encoding.UTF8);
				// The XML entry must be complete before the next entry is created, since all
				// entries share one archive.
				xmlTextWriter.WriteStartDocument(true);

				WriteXml(xmlTextWriter);

				xmlTextWriter.WriteEndDocument();

				engineStream = project.OpenStream(@"Engine");
				Diagram.Engine.Deserialize(engineStream);

				graphStream = project.OpenStream(@"Graph");
				Diagram.Controller.GraphPanel.SaveGraphData(diagram, graphStream);

				controllerStream = project.OpenStream(@"DiagramController");
				Diagram.Controller.Save(controllerStream);
			}
			catch (ProjectException)
			{
				// Errors already of the project type pass through unchanged; anything else is
				// wrapped so callers only need to handle ProjectException.
				throw;
			}
			catch (System.Exception e)
			{
				throw new ProjectException(e.Message, e);
			}
			finally
			{
				// Closing the XML writer also closes its underlying stream, so the stream is
				// closed directly only when the writer was never created.
				if (xmlTextWriter != null)		xmlTextWriter.Close();
				else if (xmlStream != null)		xmlStream.Close();

				if (graphStream != null)		graphStream.Close();
				if (engineStream != null)		engineStream.Close();
				if (controllerStream != null)	controllerStream.Close();

				// The archive is disposed last, after every entry stream is closed.
				if (project != null) project.Dispose();
			}
		}

		/// <summary>
		/// Loads the project from the named (relative or absolute) path.
		/// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="sourceFactory">Factory used to create the data sources.</param>
        public override void LoadFromFile(string fileName, ISourceFactory sourceFactory)
		{
			// The file name is recorded before opening, so it stays set even when loading fails.
			FileName = fileName;
			ProjectArchive project = null;
			Stream xmlStream = null;
			Stream engineStream = null;
			Stream graphStream = null;
			Stream controllerStream = null;
			try
			{
				project = ProjectArchive.Open(fileName);

				xmlStream = project.OpenStreamWrite(@"ProjectXML");
				var xmlDocument = new XmlDocument();
				xmlDocument.Load(xmlStream);

                // The settings, logins and options are read before the diagram is rebuilt, so the
                // new diagram sees the loaded options.
                ReadXml(xmlDocument, sourceFactory);
				 
				engineStream = project.OpenStreamWrite(@"Engine");
				DiscardDiagram();
				diagram = new ProjectDiagram(this, AppHost.MainForm.GraphPanel, engineStream);

				// Constraint dependencies are resolved and the graph built from the engine results
				// before the saved layout is applied to it.
				diagram.ResolveConstraintDependencies();
				diagram.ReRunResolveDependencies();

				graphStream = project.OpenStreamWrite(@"Graph");
				AppHost.MainForm.GraphPanel.LoadGraphData(diagram, graphStream);

				// Older archives may lack the controller entry; in that case the controller keeps
				// its fresh state.
				if (project.HasStream(@"DiagramController"))
				{
					controllerStream = project.OpenStreamWrite(@"DiagramController");
					diagram.Controller.Load(controllerStream);
				}

				diagram.RefreshDatabaseObjectProxies();
				diagram.RecomputeImportance(diagram.Engine);
			}
			catch (ProjectException)
			{
				throw;
			}
			catch (System.Exception e)
			{
				throw new ProjectException(e.Message, e);
			}
			finally
			{
				if (xmlStream != null)		xmlStream.Close();
				if (engineStream != null)	engineStream.Close();
				if (graphStream != null)	graphStream.Close();
				if (controllerStream != null) controllerStream.Close();

				if (project != null) project.Dispose();
			}

			// Edges are remapped with external and unresolved references turned off, then the
			// user's setting is restored; an exception from the mapping would leave the setting
			// off.
			bool addExternalAndUnresolvedReferences = Options.AddExternalAndUnresolvedReferences;
			Options.AddExternalAndUnresolvedReferences = false;
			diagram.MapAllEdges(null);
			Options.AddExternalAndUnresolvedReferences = addExternalAndUnresolvedReferences;

			diagram.RefreshNodeStates();
			// Loading itself marks the diagram as changed, so the flag is cleared once the rebuild
			// is finished.
			IsDirty = false;
		}

		/// <summary>
		/// Saves the project to file using its saved file name.
		/// </summary>
		public void SaveToDisk()
		{
			// A new project has no file name to save to, so it must first be given one.
			if (IsNewProject)
				throw new InvalidOperationException("Project.SaveToDisk");

			Load(FileName);
		}
		
		#region protected Overrides
		/// <summary>
		/// Returns a new instance of the class: a memberwise copy, which makes no diagram of its
		/// own, so the main form's graph panel stays with this project's diagram.
		/// </summary>
		/// <returns></returns>
		protected override IProject CreateClone()
		{
			return (IProject)MemberwiseClone();
		}

		/// <summary>
		/// Writes Project specific data, and stores the options as the user's defaults.
		/// </summary>
		/// <param name="writer"><see cref="XmlTextWriter"/> to save information to. This should be the writer supplied when WriteXml is called.</param>
		protected override void WriteCustomXml(XmlTextWriter writer)
		{
			writer.Formatting = Formatting.Indented;
			foreach (ProjectDatabase loginCredentials in myLogins)
				loginCredentials.WriteXml( writer, Options.SavePasswords );

			// Every project save also overwrites the user's default options file, creating its
			// folder when needed.
			Directory.CreateDirectory(SettingsDirectory);

			var xmlTextWriter = new XmlTextWriter(SettingsFullFilePath, Encoding.UTF8);
			xmlTextWriter.WriteStartDocument(true);
			xmlTextWriter.WriteStartElement("Options");
			xmlTextWriter.WriteAttributeString("version", "1");
			try 
			{
				// The same options are written both into the project XML and into the defaults
				// file.
				OptionsSerializer.Write(myOptions, writer);
				OptionsSerializer.Write(myOptions, xmlTextWriter);
			}
			finally
			{
				// The defaults file is closed even if writing the options fails, though it may
				// then hold only part of the options.
				xmlTextWriter.WriteEndElement();
				xmlTextWriter.WriteEndDocument();
				xmlTextWriter.Close();
			}
		}

		/// <summary>
		/// Reads project specific data.
		/// </summary>
		/// <param name="document"><see cref="XmlDocument"/> read information from. This should be the document supplied when ReadXml is called.</param>
		protected override void ReadCustomXml(XmlDocument document)
		{
			XmlElementReader rootElement = new XmlElementReader(document.DocumentElement);
			foreach(XmlNode childNode in rootElement.ChildNodes) 
			{
				if (childNode.NodeType == XmlNodeType.Element) 
				{
					var element = new XmlElementReader((XmlElement) childNode);
					if (element.LocalName == ProjectDatabase.XmlElementName) 
					{
						ProjectDatabase login = ProjectDatabase.ReadProjectDatabase(element);
						// Entries the reader cannot turn into a login are skipped rather than
						// failing the load.
						if (login != null)
							myLogins.Add(login);
					}
				}
			}
			// Options are copied into the existing instance rather than replacing it, so the
			// option collection keeps pointing at the live settings.
			myOptions.CopyFrom(OptionsSerializer.Read(document));
		}
		#endregion

		private void DiscardDiagram()
		{
			if (diagram != null)
			{
				diagram.Dispose();
				diagram = null;
			}
		}

		static Project2()
		{
			progressTracker = new ProgressTracker();
			resourceStrings = AppHost.CreateResourceStrings("Projects.Project");
		}
	}
}
