using System;
using System.Reflection;
using System.Text;
using System.Xml;

namespace DependencyTracker.Core
{
	/// <summary>
	/// Base class for projects that are saved as XML and can be cloned.
    /// </summary>
    internal class ProjectBase : IProject, IOptionsWriter, IComparable
	{
        #region Private Member Fields

		/// <summary>
        /// Holds a clone of the object.
        /// </summary>
        [CopyExcluded]
        private IProject cachedClone;

		/// <summary>
		/// Holds the first data source for the project.
		/// </summary>
        [CopyExcluded]
        private IDataSource dataSource1;

		/// <summary>
		/// Holds the second data source for the project.
		/// </summary>
        [CopyExcluded]
        private IDataSource dataSource2;

		/// <summary>
		/// The version of the project file format.
		/// </summary>
        private const int FileVersion = 1;

		/// <summary>
		/// Holds the time and date that the project was last compared.
		/// </summary>
        private DateTime lastCompared;

		/// <summary>
        /// Holds the filename for the object.
        /// </summary>
        private string projectFileName = string.Empty;

        #endregion

		#region IProject Members
		/// <summary>
		/// Gets a value indicating whether this instance is new project.
		/// </summary>
		/// <value>
		/// <c>true</c> if this instance is new project; otherwise, <c>false</c>.
		/// </value>
		public bool IsNewProject
		{
			// A project counts as new while its file name is empty; setting FileName to null makes
			// this throw.
			get { return FileName.Length == 0; }
		}

        /// <summary> 
		/// Saves the project to the named (relative or absolute) path.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        public virtual void Load(string fileName)
		{
			// The base form writes plain XML to the file; the derived project overrides it to
			// write an archive.
			XmlTextWriter xmlTextWriter = new XmlTextWriter(fileName, Encoding.UTF8);
			try
			{
				xmlTextWriter.WriteStartDocument(true);
				WriteXml(xmlTextWriter);
				xmlTextWriter.WriteEndDocument();
			}
			finally
			{
				xmlTextWriter.Close();
			}
        }

        /// <summary> 
		/// Saves the object.
		/// </summary>
		/// <param name="writer">XML text writer used to store data.</param>
        public virtual void WriteXml(XmlTextWriter writer)
		{
            writer.WriteStartElement("project");
			// The format version written here must stay within the range ReadXml accepts, which is
			// at most 1.
			var value = string.Format("{0}", FileVersion);
			writer.WriteAttributeString("version", value);

			// Passes control over to the derived and specialised implementation, which 
			// is overridden (for the project it will write specific data)
			WriteCustomXml(writer);

			writer.WriteStartElement("lastCompared");
			// Date and time are stored as separate culture-formatted long strings and recombined
			// on reading, so files read under a different culture may fail to parse.
			writer.WriteAttributeString("date", LastCompared.ToLongDateString());
			writer.WriteAttributeString("time", LastCompared.ToLongTimeString());
			writer.WriteEndElement();

			if (dataSource1 != null)
			{
				writer.WriteStartElement(@"dataSource");
				// The index attribute decides which slot the source returns to on reading; only 0
				// and 1 are recognised.
				writer.WriteAttributeString(@"index", "0");
				WriteDataSource(dataSource1, writer);
				writer.WriteEndElement();
			}
            if (dataSource2 != null)
			{
				writer.WriteStartElement(@"dataSource");
				writer.WriteAttributeString(@"index", "1");
				WriteDataSource(dataSource2, writer);
				writer.WriteEndElement();
            }
            writer.WriteEndElement();
		}
		
		/// <summary>
		/// Writes the data source.
		/// </summary>
		/// <param name="dataSource">The data source.</param>
		/// <param name="writer">The XML text writer.</param>
		protected virtual void WriteDataSource(IDataSource dataSource, XmlTextWriter writer)
		{
			var xmlNodeSerialization = dataSource as IXmlNode;

			// Every data source must also support XML serialisation, or saving stops here.
			if (!(dataSource is IXmlNode))
				throw new InvalidOperationException();

			xmlNodeSerialization.WriteXml(writer);
		}

        /// <summary> 
        /// Gets the name of the file.
        /// </summary>
        /// <value>The name of the file.</value>
        public string FileName {
            get { return projectFileName; }
            set { projectFileName = value; }
        }

		/// <summary>
		/// Gets or sets the date and time that the project was last compared.
		/// </summary>
		/// <value></value>
		public DateTime LastCompared
		{
			get { return lastCompared; }
			set { lastCompared = value; }
		}

		/// <summary>
		/// Gets the clone.
		/// </summary>
		/// <value>The clone.</value>
		public IProject Clone
		{
			get 
			{ 
				// The clone is built once and then reused, so later changes to this project are
				// not reflected in it.
				if (cachedClone != null)
					return cachedClone;

				cachedClone = CreateCopy();
				return cachedClone;
			}
		}

        /// <summary>
        /// Subclasses should return a new instance of the class.
        /// </summary>
        /// <returns></returns>
        protected virtual IProject CreateClone()
        {
            return new ProjectBase();
        }

		/// <summary>
		/// Creates the clone.
		/// </summary>
		/// <returns></returns>
		protected virtual IProject CreateCopy()
		{
			var newObject = CreateClone();
			var newProject = (ProjectBase)newObject;
			CopyTo(newProject);
			return newObject;
		}

		/// <summary>
		/// Copy the contents of the clone into this object.
		/// </summary>
		public virtual void Save()
		{
			if (Clone != null)
				((ProjectBase)Clone).CopyTo(this);
		}
		/// <summary>
		/// Populates the target from this object.
		/// </summary>
		/// <param name="target">The project to populate.</param>
		protected virtual void CopyTo(ProjectBase target)
		{
            var bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			// Fields are copied by reflection; reference-type fields are shared, not deep-copied.
			// Fields marked CopyExcluded are skipped. Only fields declared on the runtime type are
			// returned, so private base fields such as the file name are not copied this way.
			foreach (FieldInfo fieldInfo in GetType().GetFields(bindingFlags))
			{
				var attributes = fieldInfo.GetCustomAttributes(typeof(CopyExcludedAttribute), false);
				if (attributes.Length == 0)
					fieldInfo.SetValue(target, fieldInfo.GetValue(this));		
			}

			// Data sources are cloned separately so the copy does not share them with the
			// original.
			target.DataSource1 = null;
			if (dataSource1 != null)
				target.DataSource1 = dataSource1.Clone();
			target.DataSource2 = null;
			if (dataSource2 != null)
				target.DataSource2 = dataSource2.Clone();
		}

        /// <summary>
		/// Gets or sets the first data source.
        /// </summary>
        /// <value>The first data source.</value>
        public IDataSource DataSource1
		{
			get { return dataSource1; }
			set { dataSource1 = value; }
		}

		/// <summary>
		/// Gets or sets the second data source.
		/// </summary>
		/// <value>The second data source.</value>
		public IDataSource DataSource2
		{
			get { return dataSource2; }
			set { dataSource2 = value; }
		}
		#endregion

        #region IComparable Members

		/// <summary>
		/// Compares the specified object with this project.
		/// </summary>
		/// <param name="o">The object to compare.</param>
		/// <returns></returns>
        public virtual int CompareProjects(object o)
		{
			var factoryClone = o as IProject;

			if (factoryClone == null)
				throw new ArgumentException();

			var result = LastCompared.CompareTo(factoryClone.LastCompared);
			if (result != 0)
			{
				var dateTime = default( DateTime );
                // An unset comparison date sorts first regardless of the other date; otherwise the
                // date order is dropped and the file name decides.
                if (LastCompared == dateTime)
				{
					return -1;
				}
                else if (factoryClone.LastCompared == dateTime)
				{
					return 1;
				}
			}

			// When both dates are set, their order is not used; projects are compared by file name
			// alone.
			result = FileName.CompareTo(factoryClone.FileName);
			if (result != 0)
				return result;

			return 0;
		}

        /// <summary>
        /// Compares the project with the specified project, in reverse order.
        /// </summary>
		/// <param name="project">Project to compare.</param>
        /// <returns>The negated result of <see cref="CompareProjects"/>.</returns>
        public virtual int CompareDescending(Object project)
        {
            return -CompareProjects(project);
        }

		/// <summary>
		/// Compares the current instance with another object of the same type.
		/// </summary>
		/// <param name="o">An object to compare with this instance.</param>
		/// <returns></returns>
		public virtual int CompareTo(object o)
		{
			// Natural ordering is the reverse of CompareProjects.
			return CompareDescending(o);
		}
                #endregion
		
		/// <summary>
		/// Loads the project from the named (relative or absolute) path.
		/// </summary>
		/// <param name="fileName">Name of the file.</param>
		/// <param name="sourceFactory">Factory used to create the data sources.</param>
        public virtual void LoadFromFile(string fileName, ISourceFactory sourceFactory)
		{
			try
			{
				FileName = fileName;
				XmlDocument xmlDocument = new XmlDocument();
				xmlDocument.Load(fileName);
				ReadXml(xmlDocument, sourceFactory);
			}
			catch (ProjectException)
			{
				throw;
			}
			catch (System.Exception exception)
			{
				throw new ProjectException(string.Empty, exception);		
			}
		}

		/// <summary>
		/// Initialises this instance from the specified XML document.
		/// </summary>
		/// <param name="document">XML document.</param>
		/// <param name="sourceFactory">Factory used to create the data sources.</param>
        public virtual void ReadXml(XmlDocument document, ISourceFactory sourceFactory)
		{
			try
			{
				// Project-specific data is read before the root element and version are checked,
				// so a derived class sees a document that has not yet been validated.
				ReadCustomXml(document);

				XmlElementReader enumerator1 = new XmlElementReader(document.DocumentElement);
				if (enumerator1.LocalName != @"project")
					throw new FormatException("Could not find the project node.");

				var num = 0;
				// A missing or non-numeric version fails, as does any version above 1.
				if (int.TryParse(enumerator1.Inner.GetAttribute(@"version"), out num) && num <= 1)
				{
										
					// Parse last compared element.
					XmlElementReader enumerator2 = enumerator1.GetOrAddChild(@"lastCompared");
					DateTime dateTime1 = enumerator2.GetAttributeDateTime(@"date");
					DateTime dateTime2 = enumerator2.GetAttributeDateTime(@"time");
					// Year, month and day come from the date attribute, and the time of day from
					// the time attribute.
					LastCompared = new DateTime(dateTime1.Year, dateTime1.Month, dateTime1.Day, dateTime2.Hour, dateTime2.Minute, dateTime2.Second, dateTime2.Millisecond);

					ReadDataSources(sourceFactory, enumerator1);
				}
				else
				{
					throw new FormatException(@"Project file version not compatible with this version of Dependency Tracker.");
				}
			}
			catch (FormatException exception)
			{
				throw new ProjectException(exception.Message, exception);
			}
			catch (System.Exception exception)
			{
				throw new ProjectException(@"Error thrown while loading project.", exception);
			}
		}

		/// <summary>
		/// Reads the data source elements and populates the data sources.
		/// </summary>
		/// <param name="sourceFactory">Factory used to create the data sources.</param>
		/// <param name="enumerator1">Reader that holds the project element.</param>
		void ReadDataSources(ISourceFactory sourceFactory, XmlElementReader enumerator1)
		{
			foreach (XmlNode node2 in enumerator1.ChildNodes)
			{
				if (node2.NodeType == XmlNodeType.Element)
				{
					var dataSourceElement = (XmlElement)node2;
					if (dataSourceElement.LocalName == "dataSource")
					{
						XmlElement sourceElement = null;
						foreach (XmlNode childNode in dataSourceElement.ChildNodes)
						{
							if (childNode.NodeType == XmlNodeType.Element)
							{
								sourceElement = (XmlElement)childNode;
								break;
							}
						}
						// A dataSource element with no child element is skipped.
						if (sourceElement == null)
							continue;

						IDataSource dataSource = null;
						// The first supported project type whose source's element name matches the
						// child element reads it; if none matches, loading fails.
						foreach (ProjectType projectType in System.Enum.GetValues(typeof(ProjectType)))
						{
							if (sourceFactory.IsSupported(projectType))
							{
								var schemaProvider1 = sourceFactory.Create(projectType);
								var xmlNodeSerialization = schemaProvider1 as IXmlNode;
								if (xmlNodeSerialization == null)
								{
									throw new NotSupportedException();
								}
								else if (xmlNodeSerialization.ElementName == sourceElement.LocalName)
								{
									xmlNodeSerialization.ReadXml(sourceElement);
									dataSource = schemaProvider1;
									break;
								}
							}
						}
						if (dataSource == null)
							throw new NotSupportedException();

						var index = dataSourceElement.GetAttribute("index");
						// An index other than 0 or 1 is parsed and then ignored.
						if (index == "0")
							dataSource1 = dataSource;
						else if (index == "1")
							dataSource2 = dataSource;
					}
				}
			}
		}

        /// <summary>
        /// Reads project specific data.
        /// </summary>
        /// <param name="document"><see cref="XmlDocument"/> read information from. This should be the document supplied when ReadXml is called.</param>
        protected virtual void ReadCustomXml(XmlDocument document)
        {}

        /// <summary>
        /// Writes Project specific data.
        /// </summary>
        /// <param name="writer"><see cref="XmlTextWriter"/> to save information to. This should be the writer supplied when WriteXml is called.</param>
        protected virtual void WriteCustomXml(XmlTextWriter writer)
        {}

        public ProjectBase()
        {
        }
    }
}
