using System;
using System.Xml;

namespace Dependencies
{
	/// <summary>
	/// Encapsulates the options for a project.
	/// </summary>
	public class EngineOptions
	{
		#region Fields (6)

		private const string ELEMENT_NAME = "EngineOptions";
		private const string ELEMENT_INCLUDEFOREIGNKEYS = "IncludeForeignKeys";
		private const string ELEMENT_INCLUDECHECKCONSTRAINTS = "IncludeCheckConstraints";
		private const string ELEMENT_INCLUDEDEFAULTS = "IncludeDefaults";

	    private bool _includeForeignKeys = true;
		private bool _includeCheckConstraints = true;
		private bool _includeDefaults = true;
	    private bool _includeFileGroups = true;
	    private bool _includeUsers = true;
	    private bool _includeOwnerDependencies = true;

		#endregion Fields 

		#region Constructors (2)

		/// <summary>
		/// Options parameterless public constructor
		/// </summary>
		public EngineOptions()
		{
		}

		/// <summary>
		/// Constructor for deserialization.
		/// </summary>
		/// <param name="reader"></param>
		public EngineOptions(XmlReader reader)
		{
			// Reads the elements in fixed order; only the three constraint flags are stored, so
			// the file group, user and owner flags always take their default true when loaded.
			reader.ReadStartElement(ELEMENT_NAME);

			this.IncludeForeignKeys = bool.Parse(reader.ReadElementString(ELEMENT_INCLUDEFOREIGNKEYS));
			this.IncludeCheckConstraints = bool.Parse(reader.ReadElementString(ELEMENT_INCLUDECHECKCONSTRAINTS));
			this.IncludeDefaults = bool.Parse(reader.ReadElementString(ELEMENT_INCLUDEDEFAULTS));

			reader.ReadEndElement();
		}

		#endregion Constructors 

        #region Properties (8)

        /// <summary>
		/// Gets or sets a value indicating whether foreign key dependencies
		/// will be loaded.
		/// </summary>
		/// <value>Boolean value indicating whether foreign key dependencies
		/// will be loaded.</value>
		public bool IncludeForeignKeys
		{
			get { return _includeForeignKeys; }
			set { _includeForeignKeys = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether check constraint dependencies
		/// will be loaded.
		/// </summary>
		/// <value>Boolean value indicating whether check constraint dependencies
		/// will be loaded.</value>
		public bool IncludeCheckConstraints
		{
			get { return _includeCheckConstraints; }
			set { _includeCheckConstraints = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether default dependencies
		/// will be loaded.
		/// </summary>
		/// <value>Boolean value indicating whether default dependencies
		/// will be loaded.</value>
		public bool IncludeDefaults
		{
			get { return _includeDefaults; }
			set { _includeDefaults = value; }
		}
		/// <summary>
		/// Gets or sets a value indicating whether constraint dependencies
		/// will be loaded.
		/// </summary>
		/// <value>Boolean value indicating whether constraint dependencies
		/// will be loaded.</value>
		public bool IgnoreAllConstraints
		{
			get
			{
				// True only when all three constraint flags are off; setting it switches all three
				// together.
				return !_includeForeignKeys && !_includeCheckConstraints && !_includeDefaults;
			}
			set
			{
				_includeForeignKeys = !value;
				_includeCheckConstraints = !value;
				_includeDefaults = !value;
			}
		}

        /// <summary>
        /// Gets or sets a value indicating whether file group references between objects
        /// will be shown.
        /// </summary>
        public bool IncludeFileGroups
        {
            get { return _includeFileGroups; }
            set { _includeFileGroups = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether user references between objects
        /// will be shown.
        /// </summary>
        public bool IncludeUsers
        {
            get { return _includeUsers; }
            set { _includeUsers = value; }
        }

        /// <summary>
        /// Gets or sets a value indicating whether dependencies because of database
        /// and schema ownership between objects will be shown.
        /// </summary>
        public bool IncludeOwnerDependencies
        {
            get { return _includeOwnerDependencies; }
            set { _includeOwnerDependencies = value; }
        }

        #endregion Properties 

		#region Methods (2)

		public static EngineOptions Read(XmlReader xmlReader)
		{
			return new EngineOptions(xmlReader);
		}

		/// <summary>
		/// Save options to xml, using supplied writer 
		/// </summary>
		/// <param name="xmlWriter"></param>
		public void WriteXml(XmlWriter xmlWriter)
		{
			// Writes the same three elements in the same order the XML constructor expects; the
			// other flags are not saved.
			xmlWriter.WriteStartElement(ELEMENT_NAME);

			xmlWriter.WriteElementString(ELEMENT_INCLUDEFOREIGNKEYS, this.IncludeForeignKeys.ToString());
			xmlWriter.WriteElementString(ELEMENT_INCLUDECHECKCONSTRAINTS, this.IncludeCheckConstraints.ToString());
			xmlWriter.WriteElementString(ELEMENT_INCLUDEDEFAULTS, this.IncludeDefaults.ToString());

			xmlWriter.WriteEndElement(); // ELEMENT_NAME
		}
		#endregion Methods 
	}
}
